/*
 * Turns the state of one simulation replication into per-period statistics and writes them as a
 * semicolon-separated text report. The simulation calls Record_Simulation_Statistics once for each
 * period, passing a 1-based period number. That call reads the current patients, institutions and
 * resources in the shared SIMSYSTEM and adds the results into matrices indexed by group and
 * period. Simulation_Reporter then opens an output file and calls the five Report_ methods in a
 * fixed order, each writing one block of rows. The last of these methods closes the writer, so no
 * block can be written after it.
 */
using System;
using System.IO;

namespace EvdeBakim
{
    /// <summary>
    /// Holds every per-replication counter as a [group, period] matrix sized from DATA. Row index
    /// is the 1-based group type minus one, and column index is the 1-based period minus one.
    /// </summary>
    class SIMREPORT
    {

        //Reference
        SIMSYSTEM Sim_Model;

        //Reporting Parameters
        public int rep_ID;
        /// <summary>
        /// Summed normalized utility times capacity for patient, institution and resource groups in
        /// each period. The report prints these rows together with their column totals.
        /// </summary>
        public double[,] PatGroup_Obj_Values_pg_t,
                        InsGroup_Obj_Values_ig_t,
                        ResGroup_Obj_Values_rg_t;
        /// <summary>
        /// Summed total and utilized capacity of level-1 capacity groupings per institution group,
        /// split by CPA_Type 1 (hospital) and 2 (home care).
        /// </summary>
        public double[,] Contracted_Hospital_Capacity_ig_t,
                        Utilized_Hospital_Capacity_ig_t,
                        Contracted_HomeCare_Capacity_ig_t,
                        Utilized_HomeCare_Capacity_ig_t;
        /// <summary>
        /// Head counts of entering patients whose selected plan is hospital (CPA_Type 1) or home
        /// care (CPA_Type 2), tallied both by patient group and by the chosen institution's group.
        /// </summary>
        public double[,] Num_Pats_HomeCare_pg_t,
                        Num_Pats_Hospital_pg_t,
                        Num_Pats_HomeCare_ig_t,
                        Num_Pats_Hospital_ig_t;
        /// <summary>
        /// Contracted capacity summed over each resource group's ContractedCap entries for the
        /// period, split by CPA_Type.
        /// </summary>
        public double[,] Contracted_HomeCare_Capacity_rg_t,
                        Contracted_Hospital_Capacity_rg_t;
        /// <summary>
        /// Sums of the Hiring and Firing values of level-1 capacity groupings per institution group
        /// and period.
        /// </summary>
        public double[,] Fired_Capacity_ig_t,
                        Hired_Capacity_ig_t;
        public int num_horizon;
        public double[,] P_Horizon_ObjValue_Sim_pg_h,
                        I_Horizon_ObjValue_Sim_ig_h,
                        R_Horizon_ObjValue_Sim_rg_h,
                        P_Cum_Avg_Horizon_ObjValue_Sim_pg_h,
                        I_Cum_Avg_Horizon_ObjValue_Sim_ig_h,
                        R_Cum_Avg_Horizon_ObjValue_Sim_rg_h;
        /// <summary>
        /// Counts entering patients whose selected plan has a CPA_Type other than 1 or 2. Such
        /// patients add to neither patient-count matrix.
        /// </summary>
        int error;

        /// <summary>
        /// Allocates every per-period matrix with num_t_sim columns. C# zero-fills new arrays, so
        /// each counter starts at 0 before the += accumulation in Record_Simulation_Statistics.
        /// data must already hold num_pg, num_ig, num_rg and num_t_sim; the horizon matrices are
        /// not allocated here.
        /// </summary>
        public SIMREPORT(DATA data, int rep, SIMSYSTEM Sim)
        {
            //reference and printing number
            Sim_Model = Sim;
            rep_ID = rep;

            // statistic counters 
            PatGroup_Obj_Values_pg_t = new double[data.num_pg, data.num_t_sim];
            InsGroup_Obj_Values_ig_t = new double[data.num_ig, data.num_t_sim];
            ResGroup_Obj_Values_rg_t = new double[data.num_rg, data.num_t_sim];
            Contracted_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];
            Utilized_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];
            Contracted_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];
            Utilized_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];
            Num_Pats_HomeCare_pg_t = new double[data.num_pg, data.num_t_sim];
            Num_Pats_Hospital_pg_t = new double[data.num_pg, data.num_t_sim];
            Num_Pats_HomeCare_ig_t = new double[data.num_ig, data.num_t_sim];
            Num_Pats_Hospital_ig_t = new double[data.num_ig, data.num_t_sim];
            Contracted_HomeCare_Capacity_rg_t = new double[data.num_rg, data.num_t_sim];
            Contracted_Hospital_Capacity_rg_t = new double[data.num_rg, data.num_t_sim];
            Fired_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];
            Hired_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];

        }
        /// <summary>
        /// Adds one period's contributions into column period - 1 of every matrix, so period must
        /// run from 1 to num_t_sim. Because every update is +=, calling it twice for the same
        /// period counts that period twice. It needs the simulation's selections, capacity
        /// groupings, transfers and competition levels for this period to be already set. Each
        /// entering patient must have a selected alternative, because Find returns null when none
        /// matches and the member chain after it would then throw.
        /// </summary>
        public void Record_Simulation_Statistics(DATA data, int period)
        {

            //Patient Node
            //foreach pg & foreach patient belonging to pg,
            //record the number of patients each service will get
            for (int pat_group_iter = 1; pat_group_iter <= data.num_pg; pat_group_iter++)
                foreach (Patient i in Sim_Model.Entering_Patients.FindAll(x => x.PG_Type == pat_group_iter))
                {
                    // Converts the 1-based type numbers to 0-based indices for the utility
                    // functions. k is the patient group, r the institution group of the grouping,
                    // s its capacity-grouping type and z its plan type.
                    int k = i.PG_Type - 1;
                    // Follows the selected alternative through its chain of linked objects to the
                    // capacity grouping the flow comes from. Both r and s are read from that
                    // grouping.
                    CapGrouping cg = i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg;
                    int r = cg.the_ins.IG_Type - 1,
                        s = cg.CG_Type - 1,
                        z = i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg.CPA_Type - 1;
                    // The competition level is looked up with s, the grouping type, as the
                    // resource-group row. This assumes CG_Type values line up with resource group
                    // numbers, the same match the resource node below uses when it filters on
                    // CG_Type == res_group_iter.
                    int ca = Sim_Model.Res_Competition_Levels_rg_t[s, period - 1];

                    //Calculate necessary formula with reference patient's unit utility
                    double c1 = data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", k, r, s, z, ca, data, period),
                           c2 = data.Normalize_Unit_Utilities(data, c1, "patient"),
                           c3 = c2;
                    // For home-care groupings the normalized utility is rescaled by the ratio of
                    // the two standard care requirements. For example, std_cr_c of {4, 2} turns c2
                    // = 0.5 into c3 = 1.0, while hospital flows keep c3 = c2.
                    if (cg.CPA_Type == 2)
                        c3 = c2 * (data.std_cr_c[0] / data.std_cr_c[1]);
                    int satisfies = 0;
                    if (c3 > 1)
                        satisfies += 1;

                    //Total capacity of CR by patient
                    double cint = i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.Capacity;

                    //Sum number of patients instead of number of plans
                    PatGroup_Obj_Values_pg_t[pat_group_iter - 1, period - 1] += c3 * cint;
                }

            //Institution Node
            //foreach ig & foreach hospital belonging to ig,
            //record the number of patients each service will get
            for (int ins_group_iter = 1; ins_group_iter <= data.num_ig; ins_group_iter++)
                foreach (Institution i in Sim_Model.Ins_List.FindAll(x => x.IG_Type == ins_group_iter))
                    foreach (CarePlanAlt cp in i.Offered_CP_List.FindAll(x => x.Selection).FindAll(x => x.Offered_Period == period))//foreach offered cp that results as selected
                    {
                        // Runs once per selected plan that this institution offered in the current
                        // period. The patient indices come from that plan's patient, so one
                        // patient can add to the sum of every institution whose plan they selected
                        // in that period.
                        int k = cp.the_pat.PG_Type - 1;
                        // The grouping, and therefore r, s and z, is taken from the patient's own
                        // selected alternative, while the capacity added below comes from cp's own
                        // chain.
                        CapGrouping cg = cp.the_pat.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg;
                        int r = cg.the_ins.IG_Type - 1,
                            s = cg.CG_Type - 1,
                            z = cp.the_pat.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg.CPA_Type - 1;
                        int ca = Sim_Model.Res_Competition_Levels_rg_t[s, period - 1];
                        int ef_level = Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[r, period - 1];

                        //Calculate necessary formula with reference patient's unit utility
                        double c1 = data.Calculate_Institutions_Unit_Cap_Flow_Utility("Sim", k, r, s, z, ca, data, period),
                               c2 = data.Normalize_Unit_Utilities(data, c1, "institution"),
                               c3 = c2;
                        if (cg.CPA_Type == 2)
                            c3 = c2 * (data.std_cr_c[0] / data.std_cr_c[1]);
                        int satisfies = 0;
                        if (c3 > 1)
                            satisfies += 1;

                        //Total capacity of CR by patient
                        double cint = cp.the_cr.the_ca.the_ct.Capacity;

                        //Sum number of patients instead of number of plans
                        InsGroup_Obj_Values_ig_t[ins_group_iter - 1, period - 1] += c3 * cint;
                    }

            //Resource Node
            //foreach rg & foreach CG, IG, CPA, CA, CT that belongs to rg; record, time dep obj values of res groups
            for (int res_group_iter = 1; res_group_iter <= data.num_rg; res_group_iter++)
                foreach (Institution i in Sim_Model.Ins_List)
                    foreach (CapGrouping cg in i.CapGrouping_list.FindAll(x => x.CG_Type == res_group_iter && x.CG_Level == 1 && x.Period == period))//foreach cg, ig, cpa of rg
                    {
                        // Each outgoing transfer of a level-1 grouping of this resource type in
                        // this period adds its own term. Two transfers from the same grouping
                        // therefore add two terms, each weighted by that transfer's Capacity.
                        foreach (Transfer t in cg.out_transfers_list)//foreach cg, cpa, ca, ct
                        {

                            // The patient group is reached through the transfer's care allocation
                            // back to the patient. The other indices come from the transfer's
                            // source grouping, which for this loop is cg.
                            int k = t.the_ca.the_cr.the_cpa.the_pat.PG_Type - 1;
                            CapGrouping the_cg = t.the_from_cg;
                            int r = the_cg.the_ins.IG_Type - 1,
                                s = the_cg.CG_Type - 1,
                                z = the_cg.CPA_Type - 1;
                            // As in the patient node, the grouping type s selects the
                            // competition-level row. Here it equals res_group_iter - 1 because of
                            // the CG_Type filter above.
                            int ca = Sim_Model.Res_Competition_Levels_rg_t[s, period - 1];

                            //Calculate necessary formula with reference patient's unit utility
                            double c1 = data.Calculate_Resources_Unit_Cap_Flow_Utility("Sim", k, r, s, z, ca, data, period),
                                   c2 = data.Normalize_Unit_Utilities(data, c1, "resource"),
                                   c3 = c2;
                            // Uses the same home-care ratio as the other two nodes, so all three
                            // actor sums use one scale.
                            if (the_cg.CPA_Type == 2)//Add bonus where necessary
                                c3 = c2 * (data.std_cr_c[0] / data.std_cr_c[1]);
                            int satisfies = 0; //Borrow obj function to track if utility is greater than 1
                            if (c3 > 1)
                                satisfies += 1;

                            //Total capacity of CR by patient
                            double cint = t.Capacity;

                            //Sum number of patients instead of number of plans
                            ResGroup_Obj_Values_rg_t[res_group_iter - 1, period - 1] += c3 * cint;
                        }
                    }

            //Time dependent other statistics: Number of patients' homecare and hospital cap reqs 
            //at each institution capacity outputs
            for (int ig_iter = 1; ig_iter <= data.num_ig; ig_iter++)
                foreach (Institution i in Sim_Model.Ins_List.FindAll(x => x.IG_Type == ig_iter))
                {
                    // Only level-1 groupings count toward capacity totals. Hospital (CPA_Type 1)
                    // and home care (CPA_Type 2) are summed in separate loops so the utilization
                    // report can combine them later.
                    foreach (CapGrouping cg in i.CapGrouping_list.FindAll(x => x.Period == period && x.CG_Level == 1 && x.CPA_Type == 1))
                    {
                        // _Utilized_Cap and _Total_Cap are summed across every level-1 hospital
                        // grouping of every institution in the group. For example, groupings with
                        // 30/50 and 10/30 give 40 utilized and 80 contracted for that group and
                        // period.
                        Utilized_Hospital_Capacity_ig_t[ig_iter - 1, period - 1] += cg._Utilized_Cap;
                        Contracted_Hospital_Capacity_ig_t[ig_iter - 1, period - 1] += cg._Total_Cap;
                    }
                    foreach (CapGrouping cg in i.CapGrouping_list.FindAll(x => x.Period == period && x.CG_Level == 1 && x.CPA_Type == 2))
                    {
                        Utilized_HomeCare_Capacity_ig_t[ig_iter - 1, period - 1] += cg._Utilized_Cap;
                        Contracted_HomeCare_Capacity_ig_t[ig_iter - 1, period - 1] += cg._Total_Cap;
                    }
                }
            // Resource-side contracted capacity is read from each resource's ContractedCap list
            // for this period. Entries with other CPA_Type values are not counted.
            for (int res_group_iter = 1; res_group_iter <= data.num_rg; res_group_iter++)
                foreach (Resource res in Sim_Model.Res_List.FindAll(x => x.RG_Type == res_group_iter))
                {
                    foreach (ContractedCap cc in res.CC_List.FindAll(x => x.Period == period && x.CPA_Type == 2))
                        Contracted_HomeCare_Capacity_rg_t[res_group_iter - 1, period - 1] += cc.Capacity;
                    foreach (ContractedCap cc in res.CC_List.FindAll(x => x.Period == period && x.CPA_Type == 1))
                        Contracted_Hospital_Capacity_rg_t[res_group_iter - 1, period - 1] += cc.Capacity;
                }
            // Tallies each entering patient once, under both their own patient group and the group
            // of the institution on their selected plan.
            for (int pat_group_iter = 1; pat_group_iter <= data.num_pg; pat_group_iter++)
                foreach (Patient i in Sim_Model.Entering_Patients.FindAll(x => x.PG_Type == pat_group_iter))
                {
                    // Find returns the first alternative with Selection set, so only one selection
                    // per patient is counted. If no alternative is selected, cp is null and the
                    // next line throws.
                    CarePlanAlt cp = i.Alt_CP_List.Find(x => x.Selection);
                    if (cp.CPA_Type == 1)
                    {
                        Num_Pats_Hospital_pg_t[i.PG_Type - 1, period - 1] += 1;
                        Num_Pats_Hospital_ig_t[cp.the_ins.IG_Type - 1, period - 1] += 1;
                    }
                    else if (cp.CPA_Type == 2)
                    {
                        Num_Pats_HomeCare_pg_t[i.PG_Type - 1, period - 1] += 1;
                        Num_Pats_HomeCare_ig_t[cp.the_ins.IG_Type - 1, period - 1] += 1;
                    }
                    else
                    {
                        // Patients whose plan is neither hospital nor home care change only this
                        // counter.
                        error++;
                    }
                }
            // Hiring and Firing of every level-1 grouping in the period are added as they stand,
            // so the two matrices hold totals per institution group.
            for (int ins_group_iter = 1; ins_group_iter <= data.num_ig; ins_group_iter++)
                foreach (Institution i in Sim_Model.Ins_List.FindAll(x => x.IG_Type == ins_group_iter))
                    foreach (CapGrouping cg in i.CapGrouping_list.FindAll(x => x.CG_Level == 1 && x.Period == period))
                    {
                        Hired_Capacity_ig_t[ins_group_iter - 1, period - 1] += cg.Hiring;
                        Fired_Capacity_ig_t[ins_group_iter - 1, period - 1] += cg.Firing;
                    }
        }

        /// <summary>
        /// Writes four blocks: patient, institution and resource group utilities, then an overall
        /// total. Each block is a header row of t1..tN followed by one row per group and a row of
        /// column sums. Values come from the three objective matrices, so
        /// Record_Simulation_Statistics must already have run for every period.
        /// </summary>
        public void Report_Actors_Utilities(DATA data, TextWriter text)
        {
            text.WriteLine("ACTOR GROUPS' TIMELY UTILITIES");
            text.WriteLine("");

            //foreach pg, write numbers of time indices
            string st = "Pat_Groups";
            // Builds the header "Pat_Groups;t1;t2;...". Semicolons separate the fields, so a comma
            // written as the decimal separator by double.ToString in some cultures does not split
            // a value.
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);
            //foreach pg, write timely utilities
            string str;
            for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
            {
                // Concatenating onto a null string treats it as empty, so the row starts with the
                // label, for example "P1_Utility;0.5;1.2".
                str = null;
                str = str + "P" + (pg_iter + 1).ToString() + "_Utility";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + PatGroup_Obj_Values_pg_t[pg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            //write total utility by pg for each time period
            str = null;
            str += "P_Total_Utility";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                // The per-period total is the column sum over patient groups. With two groups
                // holding 3.6 and 1.4 in t1, the row gets 5.
                double ppf = 0;
                for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
                    ppf += PatGroup_Obj_Values_pg_t[pg_iter, i - 1];
                str = str + ";" + ppf.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            //foreach ig, write numbers of time indices
            st = "Ins_Groups";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);
            //foreach ig, write timely utilities
            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_Utility";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + InsGroup_Obj_Values_ig_t[ig_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            //write total utility by ig for each time period
            str = null;
            str += "I_Total_Utility";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double ppf = 0;
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                    ppf += InsGroup_Obj_Values_ig_t[ig_iter, i - 1];
                str = str + ";" + ppf.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            //foreach rg, write numbers of time indices
            st = "Res_Groups";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);
            //foreach rg, write timely utilities
            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                str = null;
                str = str + "R" + (rg_iter + 1).ToString() + "_Utility";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + ResGroup_Obj_Values_rg_t[rg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            //write total utility by rg for each time period
            str = null;
            str += "R_Total_Utility";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double ppf = 0;
                for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    ppf += ResGroup_Obj_Values_rg_t[rg_iter, i - 1];
                str = str + ";" + ppf.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            //TotalSummary
            st = "Actors_Overall_Total";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);
            //write overall total utility for each time period
            str = null;
            str += "Total_Utility";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double ppf = 0;
                for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
                    ppf += PatGroup_Obj_Values_pg_t[pg_iter, i - 1];
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                    ppf += InsGroup_Obj_Values_ig_t[ig_iter, i - 1];
                for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    ppf += ResGroup_Obj_Values_rg_t[rg_iter, i - 1];
                str = str + ";" + ppf.ToString();
            }
            text.WriteLine(str);
        }
        /// <summary>
        /// Writes contracted hospital and home-care capacity per institution group and their
        /// totals. It then writes institution utilization percentages, then resource-group
        /// contracts and contracted-to-available percentages. The resource rows read
        /// Contracted_Resource_Capacity_rg_t and Available_Resource_Capacity_rg_t directly from the
        /// simulation, not from this report's own matrices.
        /// </summary>
        public void Report_Capacity_Contracts(DATA data, TextWriter text)
        {
            text.WriteLine("");
            text.WriteLine("INSTITUTIONS' CAPACITY CONTRACTS");
            text.WriteLine("");
            string st = "Hospital Capacity Contracts";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            string str;
            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_Hospital_Contracts";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Contracted_Hospital_Capacity_ig_t[ig_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "I_Total_Hospital_Contracts";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                    sum += Contracted_Hospital_Capacity_ig_t[ig_iter, i - 1];
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Home Care Capacity Contracts";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_HomeCare_Contracts";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Contracted_HomeCare_Capacity_ig_t[ig_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "I_Total_HomeCare_Contracts";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                    sum += Contracted_HomeCare_Capacity_ig_t[ig_iter, i - 1];
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Institutions' Total Utilization (%)";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_Total_Utilization";
                // num and denom are reset for each period, so each cell is that period's own ratio
                // and not a running one.
                double num = 0, denom = 0;
                for (int i = 1; i <= data.num_t_sim; i++)
                {
                    num = 0;
                    denom = 0;
                    num += Utilized_Hospital_Capacity_ig_t[ig_iter, i - 1];
                    num += Utilized_HomeCare_Capacity_ig_t[ig_iter, i - 1];
                    denom = Contracted_Hospital_Capacity_ig_t[ig_iter, i - 1] + Contracted_HomeCare_Capacity_ig_t[ig_iter, i - 1];
                    // Utilization is (utilized hospital + utilized home care) / (contracted
                    // hospital + contracted home care) × 100. For example, 40 / 80 prints "50%".
                    // If contracted capacity is at or below data.epsilon, the cell prints "-%"
                    // instead of dividing by zero.
                    if (denom > data.epsilon)
                        str = str + ";" + (num / denom * 100).ToString() + "%";
                    else
                        str = str + ";" + "-%";
                }
                text.WriteLine(str);
            }
            str = null;
            str += "I_System_Total_Utilization";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double num = 0, denom = 0;
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                {
                    num += Utilized_Hospital_Capacity_ig_t[ig_iter, i - 1];
                    num += Utilized_HomeCare_Capacity_ig_t[ig_iter, i - 1];
                    denom += Contracted_Hospital_Capacity_ig_t[ig_iter, i - 1] + Contracted_HomeCare_Capacity_ig_t[ig_iter, i - 1];
                }
                // The system-wide figure pools numerators and denominators over all institution
                // groups before dividing. It is therefore capacity-weighted rather than an average
                // of the per-group percentages.
                if (denom > data.epsilon)
                    str = str + ";" + (num / denom * 100).ToString() + "%";
                else
                    str = str + ";" + "-%";
            }
            text.WriteLine(str);
            text.WriteLine("");

            text.WriteLine("RESOURCES' CAPACITY CONTRACTS");
            text.WriteLine("");
            st = "Resource Group Contracts";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                str = null;
                str = str + "R" + (rg_iter + 1).ToString() + "_Contracts";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Sim_Model.Contracted_Resource_Capacity_rg_t[rg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "R_Total_Contracts";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    sum += Sim_Model.Contracted_Resource_Capacity_rg_t[rg_iter, i - 1];
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Resources' Utilizations (%)";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                str = null;
                str = str + "R" + (rg_iter + 1).ToString() + "_Contracted/Available";
                // Each cell is contracted / available × 100 for that resource group and period.
                // For example, 30 contracted of 40 available prints "75%". If available capacity
                // is not above data.epsilon, the cell prints "-%".
                for (int i = 1; i <= data.num_t_sim; i++)
                    if (Sim_Model.Available_Resource_Capacity_rg_t[rg_iter, i - 1] > data.epsilon)
                        str = str + ";" + (Sim_Model.Contracted_Resource_Capacity_rg_t[rg_iter, i - 1] /
                                            Sim_Model.Available_Resource_Capacity_rg_t[rg_iter, i - 1] * 100).ToString() + "%";
                    else
                        str = str + ";" + "-%";
                text.WriteLine(str);
            }
            str = null;
            str += "R_System_Total_Utilization";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double num = 0, denom = 0;
                for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                {
                    num += Sim_Model.Contracted_Resource_Capacity_rg_t[rg_iter, i - 1];
                    denom += Sim_Model.Available_Resource_Capacity_rg_t[rg_iter, i - 1];
                }
                // As with institutions, the system total divides pooled sums, so groups with more
                // available capacity weigh more.
                if (denom > data.epsilon)
                    str = str + ";" + (num / denom * 100).ToString() + "%";
                else
                    str = str + ";" + "-%";
            }
            text.WriteLine(str);
        }
        /// <summary>
        /// Writes patients' institution choices as counts and as shares, then home-care and
        /// hospital head counts by patient group. It then writes institutions' capacity converted
        /// to whole patients, and resource groups' contracted home-care capacity. Choice counts
        /// come from the simulation's Selecting_Entering_Patients_ig_c_t matrix, indexed
        /// [institution group, c, period].
        /// </summary>
        public void Report_Care_Plan_Selections(DATA data, TextWriter text)
        {
            text.WriteLine("");
            text.WriteLine("PATIENTS' CHOICES");
            text.WriteLine("");
            string str;


            string st = "Patients Institution Choices";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            //Number of patients selected each institution time_dep
            for (int ins_iter = 0; ins_iter < data.num_ig; ins_iter++)
            {
                str = null;
                str = str + "I" + (ins_iter + 1).ToString() + "_Selections";
                // This loop runs 0-based over periods and indexes the third dimension directly. It
                // sums the num_c entries of each institution group for that period.
                for (int i = 0; i < data.num_t_sim; i++)
                {
                    double sum = 0;
                    for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                        sum += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_iter, c_iter, i];
                    str = str + ";" + sum.ToString();
                }
                text.WriteLine(str);
            }
            str = null;
            str += "I_Total_Selections";
            for (int i = 0; i < data.num_t_sim; i++)
            {
                double sum_sum = 0;
                for (int ins_iter = 0; ins_iter < data.num_ig; ins_iter++)
                {
                    double sum = 0;
                    for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                        sum += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_iter, c_iter, i];
                    sum_sum += sum;
                }
                str = str + ";" + sum_sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Patients Institution Selections (%)";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);
            for (int ins_iter = 0; ins_iter < data.num_ig; ins_iter++)
            {
                str = null;
                str = str + "I" + (ins_iter + 1).ToString() + "_selections";
                for (int i = 0; i < data.num_t_sim; i++)
                {
                    double sum = 0;
                    for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                        sum += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_iter, c_iter, i];
                    // Each share divides by data.tot_p_agents, the same denominator for every
                    // period. For example, 25 selections out of 100 agents prints "25%".
                    str = str + ";" + (sum / data.tot_p_agents * 100).ToString() + "%";
                }
                text.WriteLine(str);
            }
            str = null;
            str += "I_Total_Selections";
            for (int i = 0; i < data.num_t_sim; i++)
            {
                double sum_sum = 0;
                for (int ins_iter = 0; ins_iter < data.num_ig; ins_iter++)
                {
                    double sum = 0;
                    for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                        sum += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_iter, c_iter, i];
                    // The total-share row adds each group's fraction before scaling by 100. The
                    // result equals total selections / tot_p_agents × 100.
                    sum_sum += sum / data.tot_p_agents;
                }
                str = str + ";" + (sum_sum * 100).ToString() + "%";
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Number of Home Care Patients";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
            {
                str = null;
                str = str + "P" + (pg_iter + 1).ToString() + "_homecare_selections";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Num_Pats_HomeCare_pg_t[pg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "P_Total_Homecare";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
                    sum += Num_Pats_HomeCare_pg_t[pg_iter, i - 1];
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Number of Hospital Patients";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
            {
                str = null;
                str = str + "P" + (pg_iter + 1).ToString() + "_hospital_selections";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Num_Pats_Hospital_pg_t[pg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "P_Total_Hospital";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
                    sum += Num_Pats_Hospital_pg_t[pg_iter, i - 1];
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Institutions' Home Care # Patients Capacity";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            // Converts contracted home-care capacity into a whole number of patients. It divides
            // by std_cr_c[1] times column 2 of Cap_Req_Coeff_Fn_j for the group's efficiency-gain
            // level in that period, then floors. For example, 25 / (2 × 1.0) = 12.5 prints 12.
            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_homecare_num_pat_cap";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" +
                        Math.Floor(Contracted_HomeCare_Capacity_ig_t[ig_iter, i - 1] /
                        (data.std_cr_c[1] * data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, i - 1], 2])).ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "I_Total_homecare_num_pat_cap";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                    sum += Math.Floor(Contracted_HomeCare_Capacity_ig_t[ig_iter, i - 1] /
                        (data.std_cr_c[1] * data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, i - 1], 2]));
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Institutions' Hospital # Patients Capacity";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_hospital_num_pat_cap";
                // The hospital conversion divides by std_cr_c[0] rather than std_cr_c[1]. It uses
                // the same coefficient column 2 and the same per-period efficiency level row as
                // the home-care block.
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" +
                        Math.Floor(Contracted_Hospital_Capacity_ig_t[ig_iter, i - 1] /
                        (data.std_cr_c[0] * data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, i - 1], 2])).ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "I_Total_Hospital_num_pat_cap";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
                    sum += Math.Floor(Contracted_Hospital_Capacity_ig_t[ig_iter, i - 1] /
                        (data.std_cr_c[0] * data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, i - 1], 2]));
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);
            text.WriteLine("");

            st = "Resources' Home Care # Patients Capacity";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                str = null;
                str = str + "R" + (rg_iter + 1).ToString() + "_homecare_cap";
                // Prints the resource-side home-care contracted capacity recorded by
                // Record_Simulation_Statistics as raw capacity, without converting it to patients.
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Contracted_HomeCare_Capacity_rg_t[rg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            str = null;
            str += "R_Total_homecare_cap";
            for (int i = 1; i <= data.num_t_sim; i++)
            {
                double sum = 0;
                for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    sum += Contracted_HomeCare_Capacity_rg_t[rg_iter, i - 1];
                str = str + ";" + sum.ToString();
            }
            text.WriteLine(str);

        }
        /// <summary>
        /// Writes two blocks of integer levels taken directly from the simulation: the
        /// efficiency-gain level per institution group and the competition level per resource
        /// group. Each block is one row per group and one column per period. These are the same
        /// levels used as indices in the utility and patient-capacity calculations.
        /// </summary>
        public void Report_System_Level_Functions(DATA data, TextWriter text)
        {
            text.WriteLine("");
            text.WriteLine("INS EFFICIENCY GAIN LEVELS");
            text.WriteLine("");
            string str;
            string st = "Ins_Group";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);


            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                // Rows are labeled "IG1_efficiency_gain_level" and so on. Unlike the other blocks,
                // this one has no total row.
                str = str + "IG" + (ig_iter + 1).ToString() + "_efficiency_gain_level";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, i - 1].ToString();
                text.WriteLine(str);
            }

            text.WriteLine("");
            text.WriteLine("RESOURCE COMPETITION LEVELS");
            text.WriteLine("");
            st = "Res_Group";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                str = null;
                str = str + "R" + (rg_iter + 1).ToString() + "_competition_level";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Sim_Model.Res_Competition_Levels_rg_t[rg_iter, i - 1].ToString();
                text.WriteLine(str);
            }
        }
        /// <summary>
        /// Writes hired and fired capacity per institution group and period, with no totals. It
        /// then closes the writer it was given. Because of that close, it must be the last report
        /// method called on a writer, and any later WriteLine on the same writer would throw.
        /// </summary>
        public void Report_Hiring_Firing(DATA data, TextWriter text)
        {
            text.WriteLine("");
            text.WriteLine("HIRINGS & FIRINGS");
            text.WriteLine("");
            string st = "Institution Hirings";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);
            string str;
            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_Hired_Capacity";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Hired_Capacity_ig_t[ig_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            text.WriteLine("");

            st = "Institution Firings";
            for (int i = 1; i <= data.num_t_sim; i++)
                st = st + ";t" + i.ToString();
            text.WriteLine(st);

            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                str = null;
                str = str + "I" + (ig_iter + 1).ToString() + "_Fired_Capacity";
                for (int i = 1; i <= data.num_t_sim; i++)
                    str = str + ";" + Fired_Capacity_ig_t[ig_iter, i - 1].ToString();
                text.WriteLine(str);
            }
            // Closing flushes the buffered StreamWriter content to the file and releases it. This
            // is the only place in the reporter where the writer is closed.
            text.Close();
        }
        /// <summary>
        /// Creates the CSV file for one replication, writes a heading, and runs the five report
        /// blocks in order. The last block closes the file.
        /// </summary>
        public void Simulation_Reporter(DATA data, int rep_ID)
        {

            //Print File Name
            string fileName = "Docs/Outputs/P" + data.problem_ID.ToString() +
                            "_R" + rep_ID.ToString() + "_" + DateTime.Now.ToString("yyyy-MM-dd") +
                            "_" + DateTime.Now.Hour.ToString() +
                            "." + DateTime.Now.Minute.ToString() + ".csv";
            // The path is relative to the working directory, so the Docs/Outputs folder must
            // already exist. If it does not, the StreamWriter constructor throws. The name
            // combines problem_ID, rep_ID, the current date, the hour and the minute without zero
            // padding; for example, hour 14 and minute 5 end the name in "_14.5.csv". An existing
            // file with the same name is overwritten, so two runs of the same problem and
            // replication within one minute share a file.
            TextWriter text = new StreamWriter(fileName);

            text.WriteLine("SIMULATION RESULTS FOR REP# " + rep_ID.ToString() + "");
            text.WriteLine(" ");

            // The order matters only at the end: Report_Hiring_Firing must come last because it
            // closes the writer. The blocks before it can be reordered without breaking the
            // output.
            Report_Actors_Utilities(data, text);
            Report_Capacity_Contracts(data, text);
            Report_Care_Plan_Selections(data, text);
            Report_System_Level_Functions(data, text);
            Report_Hiring_Firing(data, text);
        }
    }

}
