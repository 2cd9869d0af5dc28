/*
 * Builds, solves and reports one CPLEX mixed-integer model of how capacity moves from resource
 * groups, through institution groups, to patient groups over data.num_t_opt periods. A caller
 * constructs the object, calls Create_Objects_and_Variables, then Add_System_Constraints, then
 * Add_Prev_Objective_Constraints when needed, then an objective method, then Solve_Model,
 * Record_Objective_Value_and_Solutions, Calculate_and_Record_Statistics and finally
 * Optimization_Reporter. Inside the model, patient choices y set the capacity x at level 2 nodes,
 * x is fed by transfers u leaving level 1 nodes, and that outflow equals used capacity v, which is
 * limited by contracted capacity w and resource supply. Capacities enter the model divided by
 * data.divider and are multiplied back when results are recorded. Warm starts, the central model
 * and earlier framework models are shared through the_opt_methodology.
 */
namespace EvdeBakim
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using ILOG.Concert;
    using ILOG.CPLEX;

    /// <summary>
    /// One instance holds one solve: its own Cplex model, its own group lists and the per-period
    /// statistics filled after the solve. Earlier instances stay reachable through
    /// the_opt_methodology, so later instances can read their solved values, their best bounds and
    /// their statistic arrays. Most arrays are indexed [type - 1, period - 1], because group types
    /// and periods are 1-based everywhere in this class.
    /// </summary>
    class OPT_MODEL
    {
        /// <summary>
        /// Shared across instances. Its vars buffer and vars_iter counter collect the variables,
        /// prev_vars and prev_values carry a warm start from one solve to the next, and
        /// Central_Opt_Model and Opt_Framework_Array supply the rows written by the reporters.
        /// </summary>
        public OPTIMIZATION the_opt_methodology;

        /// <summary>
        /// iteration_ID (k) and phase_ID (m) pick earlier models out of Opt_Framework at [k - 1, m
        /// - 1], choose which objective constraints are added, and appear in the names of exported
        /// files.
        /// </summary>
        public int iteration_ID;
        public int phase_ID;
        /// <summary>
        /// Objective_Value comes from GetObjValue and Objective_UB from BestObjValue. For these
        /// maximizing models BestObjValue is the solver's best bound, and later models copy it as
        /// an upper limit.
        /// </summary>
        public double Objective_Value;
        public double Objective_UB;
        /// <summary>
        /// Set to true by Add_Prev_Objective_Constraints only around its first call for a phase, so
        /// only the constraints built by that call get an upper bound. The other calls get positive
        /// infinity.
        /// </summary>
        public bool Objective_UB_Valid;
        /// <summary>
        /// Holds the CplexTime difference of the last solve attempt only, because each pass of the
        /// retry loop in Solve_Model overwrites it.
        /// </summary>
        public double Soln_Time;
        //KPI TYPE PRIMARY
        public double Gap_Value;

        /// <summary>
        /// Copied from data.num_t_opt in Create_Infrastructure and passed to every R_Group, so
        /// Create_Infrastructure must run before Create_Res_Groups.
        /// </summary>
        public int Horizon;


        /// <summary>
        /// Holds one P_Group per patient group type and entry period, ordered by type first. With 2
        /// types and 3 periods the order is (1,1), (1,2), (1,3), (2,1), (2,2), (2,3).
        /// </summary>
        public List<P_Group> Overall_Pat_Group_List;
        public List<I_Group> Ins_Group_List;
        public List<R_Group> Res_Group_List;

        /// <summary>
        /// Every variable, constraint and objective of this instance lives in this one model. It is
        /// created in Create_Infrastructure, so every later creation or constraint step needs that
        /// call first.
        /// </summary>
        public Cplex Cplex_Model;

        //FOLLOW PRIMARY STATISTICS BELOW
        //FOR THE SAKE OF CHECKING LATER
        public double[,] PatGroup_Obj_Values_pg_t;
        /// <summary>
        /// These three arrays accumulate the d, e and f values of each transfer, multiplied back by
        /// data.divider, in Record_Objective_Value_and_Solutions. Because they use +=, each array
        /// starts from the zeros set in the constructor.
        /// </summary>
        public double[,] InsGroup_Obj_Values_ig_t;
        public double[,] ResGroup_Obj_Values_rg_t;

        /// <summary>
        /// Filled by Calculate_and_Record_Statistics from solved w (contracted) and v (utilized)
        /// values. Care plan type 1 goes to the hospital arrays and type 2 goes to the home care
        /// arrays, each multiplied back by data.divider.
        /// </summary>
        public double[,] Contracted_Hospital_Capacity_ig_t;
        public double[,] Utilized_Hospital_Capacity_ig_t;
        public double[,] Contracted_HomeCare_Capacity_ig_t;
        public double[,] Utilized_HomeCare_Capacity_ig_t;

        public double[,] Contracted_Resource_Capacity_rg_t;
        public double[,] Available_Resource_Capacity_rg_t;
        public double[,] Total_Res_Utilized_Cap_rg_t;

        /// <summary>
        /// Utilized capacity divided by contracted capacity, per institution type and period. The
        /// value is -1.0 when contracted capacity is not above data.epsilon.
        /// </summary>
        public double[,] Institution_Efficiency_ig_t;

        public double[,] Cap_Req_Coefficients_ig_t;

        public double[,] Res_Res_Utility_Coefficients_rg_t;
        public double[,] Ins_Res_Utility_Coefficients_ig_t;

        /// <summary>
        /// Sum of the solved y values of care plan type 2 alternatives, per patient group type and
        /// entry period, across all institutions.
        /// </summary>
        public double[,] P_HomeCare_Ratio_Opt_pg_t;

        public double[,] R_HomeCare_Cap_Opt_rg_t;
        /// <summary>
        /// Hold the zero-based index of the chosen competition or efficiency interval. An entry
        /// stays 0 both when the first interval is chosen and when no binary comes back above 0.5.
        /// </summary>
        public double[,] R_Comp_Level_Opt_rg_t;
        public double[,] I_Efficiency_Level_Opt_ig_t;
        //END

        string filepath;
        /// <summary>
        /// Writer and scratch values used by Optimization_Reporter. They are passed into each
        /// reporter, which writes through text and reassigns line and my_array as it goes.
        /// </summary>
        TextWriter text;
        string line;
        double[,] my_array;
        double[,] my_array2;


        /// <summary>
        /// k and m become iteration_ID and phase_ID. Every statistic array is sized from the counts
        /// in data, so data must already hold num_pg, num_ig, num_rg and num_t_opt.
        /// </summary>
        public OPT_MODEL(int k, int m, OPTIMIZATION Opt_Problem_Type, DATA data)
        {
            iteration_ID = k;
            phase_ID = m;
            the_opt_methodology = Opt_Problem_Type;

            //FOLLOW STATISTICS
            PatGroup_Obj_Values_pg_t = new double[data.num_pg, data.num_t_opt];
            InsGroup_Obj_Values_ig_t = new double[data.num_ig, data.num_t_opt];
            ResGroup_Obj_Values_rg_t = new double[data.num_rg, data.num_t_opt];

            Contracted_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_opt];
            Available_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_opt];

            Contracted_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Contracted_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Utilized_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Utilized_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Institution_Efficiency_ig_t = new double[data.num_ig, data.num_t_opt];

            P_HomeCare_Ratio_Opt_pg_t = new double[data.num_pg, data.num_t_opt];


            R_HomeCare_Cap_Opt_rg_t = new double[data.num_rg, data.num_t_opt];
            R_Comp_Level_Opt_rg_t = new double[data.num_rg, data.num_t_opt];
            I_Efficiency_Level_Opt_ig_t = new double[data.num_ig, data.num_t_opt];

            //END
        }

        public void Create_Objects_and_Variables(DATA data)
        {
            // Resets the shared variable buffer and its counter before any group is created. The
            // copy at the end of this method treats the first vars_iter entries as the variables
            // made by the steps below.
            the_opt_methodology.vars = new INumVar[100000000];
            the_opt_methodology.vars_iter = 0;

            // The order of these calls matters. Later steps look up objects made by earlier ones:
            // CC and CT groups look up CG groups, CR groups look up CPA and CG groups, and CA
            // groups read each CPA group's the_capreq set during CR creation.
            Create_Infrastructure(data);
            Create_Pat_Groups(data);
            Create_Ins_Groups(data);
            Create_Res_Groups(data);
            // Level 1 CG groups must exist here, because Create_CC_Groups finds them by care plan,
            // resource type and period, and Create_CT_Group_Objects finds both levels.
            Create_CG_Groups(data);
            Create_CC_Groups(data);
            // Alternatives are built per patient group before Create_Pat_CP_CR_Group_Objects
            // iterates each pg.Alt_CP_List.
            Create_Pat_CP_Group_Alternatives(data);
            Create_Pat_CP_CR_Group_Objects(data);
            Create_CA_Group_Objects(data);
            Create_CT_Group_Objects(data);

            // Copies exactly vars_iter entries into prev_vars, so that AddMIPStart and GetValues
            // in Solve_Model see only filled slots and not the rest of the large buffer.
            if(the_opt_methodology != null)
            {
                the_opt_methodology.prev_vars = new INumVar[the_opt_methodology.vars_iter];
                for(int i = 0; i <the_opt_methodology.vars_iter; i++)
                {
                    the_opt_methodology.prev_vars[i] = the_opt_methodology.vars[i];
                }
            }

        }

        public void Create_Infrastructure(DATA data)
        {
            // Also creates the three empty group lists that the following creation steps add to.
            Horizon = data.num_t_opt;
            Ins_Group_List = new List<I_Group>();
            Res_Group_List = new List<R_Group>();
            Overall_Pat_Group_List = new List<P_Group>();

            // A new Cplex instance per OPT_MODEL, so constraints from one phase never enter
            // another phase's model.
            Cplex_Model = new Cplex();
        }

        public void Create_Pat_Groups(DATA data)
        {
            // Builds one P_Group per type and period. Type IDs and entry periods are passed
            // 1-based, and each group gets the agent count of its type from num_pg_agents_p.
            for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
            {
                for (int Time = 0; Time < data.num_t_opt; Time++)
                {
                    P_Group pg_added = new P_Group(pg_iter + 1, this, Time + 1, data.num_pg_agents_p[pg_iter]);
                    Overall_Pat_Group_List.Add(pg_added);
                }
            }
        }

        public void Create_Ins_Groups(DATA data)
        {
            for (int i = 0; i < data.num_ig; i++)
            {
                // Institution group types are 1-based, and the shared Cplex_Model is passed in so
                // the group's own variables belong to this model.
                I_Group Added_Ins = new I_Group(i + 1, this, data, Cplex_Model);

                Ins_Group_List.Add(Added_Ins);
            }
        }

        public void Create_Res_Groups(DATA data)
        {
            // Periods before OptTime_Change keep the initial supply, and periods from
            // OptTime_Change onward use the changed supply.
            int OptTime_Change = data.OptTime_Change_Resource_Supply;
            for (int res_iter = 1; res_iter <= data.num_rg; res_iter++)
            {
                // Created with 0.0 and the standard lead time std_LT_rg; RG_Timely_Capacity is
                // then filled per period below.
                R_Group Added_Res = new R_Group(res_iter, this, 0.0, data.std_LT_rg, Horizon, data, Cplex_Model);
                Res_Group_List.Add(Added_Res);

                // add to array of Timely_Capacities
                double num_orig = data.num_initial_rg_agents_r[res_iter - 1];
                // Fills indices 0 to OptTime_Change - 2, which are periods 1 to OptTime_Change -
                // 1. Example: OptTime_Change 4, 10 agents, std_cap_rg 5 gives 50 for periods 1 to
                // 3. When OptTime_Change is 1, this loop runs zero times.
                for (int t = 0; t < OptTime_Change - 1; t++)
                    Added_Res.RG_Timely_Capacity[t] = num_orig * data.std_cap_rg;

                // follow the Impact Level for rest of the Horizon
                double num_impacted = (1.0 + data.Impact_Level_Change_Resource_Supply) * data.num_initial_rg_agents_r[res_iter - 1];
                // Continues the example: with Impact_Level_Change_Resource_Supply -0.2, periods 4
                // onward get (1 - 0.2) * 10 * 5 = 40. A positive level raises supply in the same
                // way.
                for (int t = OptTime_Change - 1; t < data.num_t_opt; t ++)
                    Added_Res.RG_Timely_Capacity[t] = num_impacted * data.std_cap_rg;
            }
        }

        public void Create_CG_Groups(DATA data)
        {
            // N is passed as the grouping level: one pass builds level 1, keyed by resource type,
            // and a second builds level 2, keyed by patient group type.
            int N = 1;
            // Level 1 groups: one per institution, resource group, period and care plan, keyed by
            // res.RG_Type. The objects are not stored here; later steps find them only through
            // each institution's CapGrouping_list.
            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (R_Group res in Res_Group_List)
                {
                    for (int t = 0; t < data.num_t_opt; t++)
                    {
                        for (int i = 0; i < data.num_c; i++)
                        {
                            // Create CarePlanAltGroup
                            CG_Group Added_Conceptual_Group = new CG_Group(data, ins, i + 1, res.RG_Type, N, t + 1);
                        }
                    }
                }
            }

            // The level 2 groups take patient group types as their grouping type, as the later
            // lookups of level 2 expect.
            N = 2;

            // Level 2 groups: one per institution, patient group type, period and care plan. With
            // 2 institutions, 3 patient types, 4 periods and 2 care plans that is 48 groups.
            foreach (I_Group ins in Ins_Group_List)
            {
                for (int pg_iter = 0; pg_iter < data.num_pg; pg_iter++)
                {
                    for (int t = 0; t < data.num_t_opt; t++)
                    {
                        for (int i = 0; i < data.num_c; i++)
                        {
                            // Create CarePlanAltGroup
                            CG_Group Added_Conceptual_Group = new CG_Group(data, ins, i + 1, pg_iter + 1, N, t + 1);
                        }
                    }
                }
            }
        }

        public void Create_CC_Groups(DATA data)
        {
            // Every CC group starts with zero GroupCapacity. AddConstraint_Initial_CCs is the only
            // shown code that adds to it.
            double initial_cap = 0;

            foreach (I_Group ins in Ins_Group_List)
            {
                //RESOURCE COORDINATES AS WELL
                foreach (R_Group rg in Res_Group_List)
                {
                    //TIME COORDINATES AS WELL
                    for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                    {
                        // Creates one CC group per institution, resource group, period and care
                        // plan, which is the same key set as the level 1 CG groups.
                        for (int cpa_iter = 0; cpa_iter < data.num_c; cpa_iter++)
                        {
                                	// The lookup returns the level 1 group with the same care
                                	// plan, resource type and period. If no group matches, Find
                                	// returns null and null is passed on.
                                	CC_Group Added_Contr_Group = new CC_Group(ins, rg, cpa_iter + 1, ins.CapGrouping_list.Find(x => x.CarePlanAlt_Type == cpa_iter + 1 && x.CapGrouping_Level == 1 && x.CapGrouping_Type == rg.RG_Type && x.Period == time_iter + 1), time_iter + 1, initial_cap, data, Cplex_Model);	
                        }
                    }
                }
            }
        }


        public void Create_Pat_CP_Group_Alternatives(DATA data)
        {
            // Builds num_pg * num_t_opt * num_ig * num_c alternatives, one per patient group,
            // institution and care plan. Each alternative is offered in the patient group's entry
            // period only.
            foreach (P_Group pg in Overall_Pat_Group_List)
            {
                foreach (I_Group ins in Ins_Group_List)
                {

                    for (int i = 0; i < data.num_c; i++)
                    {
                        CPA_Group Added_CP = new CPA_Group(ins, pg, i + 1, pg.Entry_Period, data, Cplex_Model);
                    }
                }
            }
        }


        public void Create_Pat_CP_CR_Group_Objects(DATA data)
        {
            foreach (P_Group my_pg in Overall_Pat_Group_List)
            {
                foreach (CPA_Group my_cp in my_pg.Alt_CP_List)
                {
                    // Finds the level 2 group of the alternative's institution for its period,
                    // care plan and patient type. This ties each alternative's capacity
                    // requirement to exactly one level 2 node.
                    CG_Group the_cap_group = my_cp.the_insgroup.CapGrouping_list.Find(x => x.Period == my_cp.Offered_Period && x.CarePlanAlt_Type == my_cp.CPA_Type && x.CapGrouping_Level == 2 && x.CapGrouping_Type == my_cp.the_patgroup.PG_Type);

                    // The requirement per patient comes from std_cr_c, indexed by care plan type -
                    // 1.
                    CR_Group Added_CR = new CR_Group(the_cap_group, my_cp, data.std_cr_c[my_cp.CPA_Type - 1], my_cp.Offered_Period);
                }
            }
        }

        public void Create_CA_Group_Objects(DATA data)
        {
            foreach (P_Group my_pg in Overall_Pat_Group_List)
            {
                foreach (CPA_Group my_cp in my_pg.Alt_CP_List)
                {
                    // The allocation lives in the period the alternative is offered, which is the
                    // patient group's entry period.
                    int time = my_cp.Offered_Period;

						double cap = 0.0;

						// Depends on CR creation having set my_cp.the_capreq, because both the
						// level 2 group and the requirement are read through it. The initial
						// capacity is 0.0.
						CA_Group Added_Cap = new CA_Group(my_cp.the_capreq.the_capgrouping, my_cp.the_capreq, cap, time, Cplex_Model);
                }
            }

        }

        /// <summary>
        /// A transfer is made from every level 1 resource type i to every level 2 patient group
        /// type j, for each care plan and period: num_rg times num_pg transfers per institution,
        /// care plan and period.
        /// </summary>
        public void Create_CT_Group_Objects(DATA data)
        {
            // For each institution, care plan and period, this links every level 1 group (resource
            // type) to every level 2 group (patient type). Example: 2 resource types and 3 patient
            // types give 6 transfers per institution, care plan and period.
            foreach (I_Group my_ins in Ins_Group_List)
            {
                for (int k = 0; k < data.num_c; k++)
                {
                    for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                    {
                        for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                        {
                            for (int pg_iter_2 = 0; pg_iter_2 < data.num_pg; pg_iter_2++)
                            {
                                // Both lookups repeat for every pair even though from_group
                                // depends only on rg_iter. A null result from either Find is
                                // passed as it stands to CT_Group.
                                CG_Group from_group = my_ins.CapGrouping_list.Find(x => x.CarePlanAlt_Type == k + 1 && x.Period == time_iter + 1 && x.CapGrouping_Type == rg_iter + 1 && x.CapGrouping_Level == 1);
                                CG_Group to_group = my_ins.CapGrouping_list.Find(x => x.CarePlanAlt_Type == k + 1 && x.Period == time_iter + 1 && x.CapGrouping_Type == pg_iter_2 + 1 && x.CapGrouping_Level == 2);
                                CT_Group Added_Transfer = new CT_Group(from_group, to_group, 0.0, time_iter + 1, Cplex_Model);


                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds every structural constraint to Cplex_Model. All variables must already exist from
        /// Create_Objects_and_Variables. The calls only add rows, so their order here does not
        /// change the resulting model.
        /// </summary>
        public void Add_System_Constraints(DATA data, SIMULATION MySim)
        {

            // The flow chain runs through these constraints: y picks alternatives,
            // CapReq_Fulfillment ties y to x, L2 balance ties x to inbound u, L1 balance ties
            // outbound u to v, CC transfer balance ties v to w, and hire/fire balance with
            // resource capacity limits w.
            AddConstraint_CP_Selections(data);
            AddConstraint_L2_Nodes_Balance(data);

            AddConstraint_L1_Nodes_Balance(data, MySim);

            AddConstraint_CC_Transfer_Balance(data, MySim);
           
                AddConstraint_Hire_Fire_Balance(data);

            AddConstraint_Resource_Capacity(data);

            // Resource selection constraints force exactly one competition interval per resource
            // group and period, and keep the resource's utilization ratio inside that interval.
            AddConstraint_Res_Selection_Ratios(data);
            AddConstraint_Res_Selection_Interval_Binaries(data);
            AddConstraint_Res_Selection_Interval_Bounds(data);

            // These three add upper bounds on the d, e and f transfer variables that the
            // objectives maximize.
            AddConstraint_Patients_Cap_Flow_Utility_Expression(data);
            AddConstraint_Institutions_Cap_Flow_Utility_Expression(data);
            AddConstraint_Resources_Cap_Flow_Utility_Expression(data);

            // Institution selection mirrors the resource selection with efficiency intervals, and
            // its m binaries also steer CapReq_Fulfillment.
            AddConstraint_Ins_Selection_Ratios(data);
            AddConstraint_Ins_Selection_Interval_Binaries(data);
            AddConstraint_Ins_Selection_Interval_Bounds(data);

            AddConstraint_CapReq_Fulfillment(data);

        }

        /// <summary>
        /// Each patient group, at its entry period, has its y values sum to exactly 1 over all
        /// institutions and care plans. With 2 institutions and 2 care plans, four y variables
        /// share that 1.
        /// </summary>
        public void AddConstraint_CP_Selections(DATA data)
        {
            foreach (P_Group pg in Overall_Pat_Group_List)
            {
                ILinearNumExpr EQU_CP_Selection = Cplex_Model.LinearNumExpr();

                foreach (CPA_Group cp in pg.Alt_CP_List)
                    EQU_CP_Selection.AddTerm(1.0, cp.y_var);

                Cplex_Model.AddEq(1.0, EQU_CP_Selection);
            }
        }

        /// <summary>
        /// At each level 2 node the allocated capacity x of its alternatives equals the sum of
        /// transfers u flowing in from the level 1 nodes of the same institution, period and care
        /// plan.
        /// </summary>
        public void AddConstraint_L2_Nodes_Balance(DATA data)
        {
            foreach (I_Group ins in Ins_Group_List)
            {

                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    ILinearNumExpr EQU_L2_Balance = Cplex_Model.LinearNumExpr();

                    foreach (CA_Group ca in cg.CA_list)
                    {
                        EQU_L2_Balance.AddTerm(1.0, ca.x_var);
                    }

                    foreach (CT_Group tr in cg.in_transfers_list)
                    {
                        // Inflows enter with -1, so the row reads sum x - sum u = 0.
                        EQU_L2_Balance.AddTerm(-1.0, tr.u_var);
                    }

                    //if group empty both constrainst will be equal to zero
                    // thus no need for different constraint for empty groups

                    Cplex_Model.AddEq(0.0, EQU_L2_Balance);
                }
            }
        }

        /// <summary>
        /// At each level 1 node the transfers u leaving to all patient types must sum to the used
        /// contracted capacity v of the matching CC group.
        /// </summary>
        public void AddConstraint_L1_Nodes_Balance(DATA data, SIMULATION MySim)
        {
            foreach (I_Group ins in Ins_Group_List)
            {

                foreach (CG_Group gg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    ILinearNumExpr EQU_L1_Balance = Cplex_Model.LinearNumExpr();

                    foreach (CT_Group tr1 in gg.out_transfers_list)
                    {
                        EQU_L1_Balance.AddTerm(1.0, tr1.u_var);
                    }

                    // Relies on Create_CC_Groups having made exactly one CC group per institution,
                    // care plan, period and resource type, which is the same key as the level 1
                    // node.
                    CC_Group cc = gg.the_insgroup.CC_List.Find(x => x.CPA_Type == gg.CarePlanAlt_Type && x.Period == gg.Period && x.the_resgroup.RG_Type == gg.CapGrouping_Type);

                   // The outflow enters with +1 and v with -1, so the row is sum u - v = 0.
                   EQU_L1_Balance.AddTerm(-1.0, cc.v_var);
                    Cplex_Model.AddEq(0.0, EQU_L1_Balance);
                }

            }
        }

        /// <summary>
        /// Used capacity v may not exceed contracted capacity w. After the standard lead time it
        /// must equal w.
        /// </summary>
        public void AddConstraint_CC_Transfer_Balance(DATA data, SIMULATION MySim)
        {
            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CC_Group ccg in cg.CC_List)
                    {
                        ILinearNumExpr contract_transfer = Cplex_Model.LinearNumExpr();
                        contract_transfer.AddTerm(1.0, ccg.v_var);
                        contract_transfer.AddTerm(-1.0, ccg.w_var);

                        // Example: std_LT_rg 2 gives v <= w in periods 1 and 2 and v = w from
                        // period 3. The comparison uses data.std_LT_rg, not each resource group's
                        // own Lead_Time.
                        if (ccg.Period > data.std_LT_rg)
                            Cplex_Model.AddEq(contract_transfer, 0.0);
                        else
                            Cplex_Model.AddLe(contract_transfer, 0.0);
                    }
                }
            }
        }




        /// <summary>
        /// Carries contracted capacity forward: w(t) = w(t - 1) + h(t - L) - f(t - L), where L is
        /// the resource group's Lead_Time. Hiring or firing decided L periods earlier only takes
        /// effect now.
        /// </summary>
        public void AddConstraint_Hire_Fire_Balance(DATA data)
        {


            foreach (I_Group ins in Ins_Group_List)
            {

                foreach (CG_Group gg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CC_Group ccg in gg.CC_List)
                    {
                        {
                            // Period 1 has no earlier period, so it gets no row here. Its w is
                            // limited only by the other constraints, or fixed by
                            // AddConstraint_Initial_CCs.
                            if (gg.Period > 1)
                            {

                                {
                                    ILinearNumExpr EQU_Hire_Fire_Balance = Cplex_Model.LinearNumExpr();
                                    EQU_Hire_Fire_Balance.AddTerm(1.0, ccg.w_var);

                                    int lead_time = ccg.the_resgroup.Lead_Time;
                                    // Example with L = 2: period 3 gets w3 - h1 + f1 - w2 = 0,
                                    // while period 2 (2 - 2 = 0) gets only w2 - w1 = 0, so
                                    // capacity cannot change before the first decisions arrive.
                                    if (ccg.Period - lead_time > 0)
                                    {
                                        // These lookups match on type, period and care plan
                                        // without a level filter. Find returns the first group in
                                        // CapGrouping_list with those values, and its CC_List is
                                        // then searched for the same resource group.
                                        EQU_Hire_Fire_Balance.AddTerm(-1.0, ins.CapGrouping_list.Find(x => x.CapGrouping_Type == gg.CapGrouping_Type && x.Period == gg.Period - lead_time && x.CarePlanAlt_Type == gg.CarePlanAlt_Type).CC_List.Find(x => x.the_resgroup == ccg.the_resgroup).h_var);
                                        EQU_Hire_Fire_Balance.AddTerm(1.0, ins.CapGrouping_list.Find(x => x.CapGrouping_Type == gg.CapGrouping_Type && x.Period == gg.Period - lead_time && x.CarePlanAlt_Type == gg.CarePlanAlt_Type).CC_List.Find(x => x.the_resgroup == ccg.the_resgroup).f_var);
                                    }

                                    // Finds the same node one period earlier and subtracts its w.
                                    EQU_Hire_Fire_Balance.AddTerm(-1.0, ins.CapGrouping_list.Find(x => x.CapGrouping_Type == gg.CapGrouping_Type && x.Period == gg.Period - 1 && x.CarePlanAlt_Type == gg.CarePlanAlt_Type).CC_List.Find(x => x.the_resgroup == ccg.the_resgroup).w_var);
                                    Cplex_Model.AddEq(0.0, EQU_Hire_Fire_Balance);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per resource group and period, the contracted w of all CC groups (every institution and
        /// care plan) may not exceed that period's supply. The supply is divided by data.divider to
        /// match the scaled variables.
        /// </summary>
        public void AddConstraint_Resource_Capacity(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr EQU_RESOURCE_CAPACITY = Cplex_Model.LinearNumExpr();
                    foreach (CC_Group ccg in rg.CC_List.FindAll(x => x.Period == (t_iter + 1)))
                    {
                        EQU_RESOURCE_CAPACITY.AddTerm(1.0, ccg.w_var);
                    }

                    // Example: supply 50 with divider 10 gives a bound of 5 on the summed w.
                    double capacity = rg.RG_Timely_Capacity[t_iter];
                    capacity = (capacity / data.divider);
                    Cplex_Model.AddLe(EQU_RESOURCE_CAPACITY, capacity);
                }
            }
        }

        /// <summary>
        /// Per institution and period, the share of all patient agents assigned here, sum(apg /
        /// astot * y), must equal the sum of n over the efficiency intervals.
        /// </summary>
        public void AddConstraint_Ins_Selection_Ratios(DATA data)
        {
            foreach (I_Group ins in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {

                    ILinearNumExpr EQU_Ins_Selection_Ratios = Cplex_Model.LinearNumExpr();

                    foreach (CPA_Group cp in ins.Offered_CP_List.FindAll(x => x.Offered_Period == (t_iter + 1)))
                    {
                        // Example: a patient type with 30 agents out of 120 in total gives y a
                        // coefficient of 0.25.
                        double apg = data.num_pg_agents_p[cp.the_patgroup.PG_Type - 1];
                        double astot = data.tot_p_agents;
                        EQU_Ins_Selection_Ratios.AddTerm((apg / astot), cp.y_var);
                    }

                    // n[t, j] is the part of the share assigned to interval j. The interval bounds
                    // below allow it to be nonzero only in the chosen interval.
                    for (int eff_iter = 0; eff_iter < data.num_eff; eff_iter++)
                        EQU_Ins_Selection_Ratios.AddTerm(-1.0, ins.n_var[t_iter, eff_iter]);


                    // A range with equal bounds 0 and 0 works as an equality constraint.
                    Cplex_Model.AddRange(0.0, EQU_Ins_Selection_Ratios, 0.0);
                }
            }
        }

        /// <summary>
        /// Exactly one efficiency interval is chosen per institution and period, because the m
        /// binaries sum to 1.
        /// </summary>
        public void AddConstraint_Ins_Selection_Interval_Binaries(DATA data)
        {
            foreach (I_Group ins in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr EQU_Ins_Selection_Bin = Cplex_Model.LinearNumExpr();

                    for (int eff_iter = 0; eff_iter < data.num_eff; eff_iter++)
                        EQU_Ins_Selection_Bin.AddTerm(1.0, ins.m_var[t_iter, eff_iter]);

                    Cplex_Model.AddRange(1.0, EQU_Ins_Selection_Bin, 1.0);
                }
            }
        }

        /// <summary>
        /// Keeps n within the interval of its binary: Cap_Req_Coeff_Fn_j[j, 0] * m &lt;= n &lt;=
        /// Cap_Req_Coeff_Fn_j[j, 1] * m. When m = 0 this forces n = 0, so the share lies in the
        /// chosen interval.
        /// </summary>
        public void AddConstraint_Ins_Selection_Interval_Bounds(DATA data)
        {
            foreach (I_Group ins in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    for (int eff_iter = 0; eff_iter < data.num_eff; eff_iter++)
                    {
                        ILinearNumExpr EQU_Ins_Selection_Interval_Bounds_UB = Cplex_Model.LinearNumExpr();
                        // Lower bound row: low * m - n <= 0. Example: with interval [0.2, 0.5] and
                        // m = 1, n must be at least 0.2.
                        EQU_Ins_Selection_Interval_Bounds_UB.AddTerm(data.Cap_Req_Coeff_Fn_j[eff_iter, 0], ins.m_var[t_iter, eff_iter]);
                        EQU_Ins_Selection_Interval_Bounds_UB.AddTerm(-1.0, ins.n_var[t_iter, eff_iter]);
                        Cplex_Model.AddRange(Double.MinValue, EQU_Ins_Selection_Interval_Bounds_UB, 0.0);

                        // Upper bound row: n - high * m <= 0. The range's lower end
                        // Double.MinValue is used as minus infinity.
                        ILinearNumExpr EQU_Ins_Selection_Interval_Bounds_LB = Cplex_Model.LinearNumExpr();
                        EQU_Ins_Selection_Interval_Bounds_LB.AddTerm(1.0, ins.n_var[t_iter, eff_iter]);
                        EQU_Ins_Selection_Interval_Bounds_LB.AddTerm(-(data.Cap_Req_Coeff_Fn_j[eff_iter, 1]), ins.m_var[t_iter, eff_iter]);
                        Cplex_Model.AddRange(Double.MinValue, EQU_Ins_Selection_Interval_Bounds_LB, 0.0);

                    }
                }
            }
        }

        /// <summary>
        /// Ties allocated capacity x to chosen patients. Under the chosen efficiency interval j, x
        /// = a * b * c / divider * y, where a is that interval's requirement factor, b the
        /// per-patient need and c the agent count.
        /// </summary>
        public void AddConstraint_CapReq_Fulfillment(DATA data)
        {
            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CA_Group ca in cg.CA_list)
                    {
                        for (int eff_iter = 0; eff_iter < data.num_eff; eff_iter++)
                        {
                            // Column 2 of Cap_Req_Coeff_Fn_j is the requirement factor of
                            // efficiency interval eff_iter. Columns 0 and 1 are the bounds used
                            // above.
                            double a = data.Cap_Req_Coeff_Fn_j[eff_iter, 2];

                            double b = data.std_cr_c[cg.CarePlanAlt_Type - 1];
                            double c = data.num_pg_agents_p[ca.the_capreq.the_careplanalt.the_patgroup.PG_Type - 1];
                            double d = 0.0;
                            // d is the largest factor over all intervals, starting from 0. d_cap =
                            // d * b * c / divider is therefore the largest possible requirement
                            // and serves as the big-M.
                            for (int eff_iter_2 = 0; eff_iter_2 < data.num_eff; eff_iter_2++)
                                if (data.Cap_Req_Coeff_Fn_j[eff_iter_2, 2] > d)
                                    d = data.Cap_Req_Coeff_Fn_j[eff_iter_2, 2];

                            double d_cap = d * b * c;

                            d_cap = d_cap / data.divider;

                            // With m = 1 this row reduces to a*b*c/div * y - x <= 0. With m = 0 it
                            // becomes <= d_cap and does not bind.
                            ILinearNumExpr EQU_CapReq_Fulfillment1 = Cplex_Model.LinearNumExpr();
                            EQU_CapReq_Fulfillment1.AddTerm((a * b * c) / data.divider, ca.the_capreq.the_careplanalt.y_var);
                            EQU_CapReq_Fulfillment1.AddTerm(-1.0, ca.x_var);
                            EQU_CapReq_Fulfillment1.AddTerm(d_cap, ins.m_var[ca.Period - 1, eff_iter]);

                            Cplex_Model.AddLe(EQU_CapReq_Fulfillment1, d_cap);

                            // With m = 1 this row reduces to a*b*c/div * y - x >= 0, which
                            // together with the first row gives equality. Example: a 1.2, b 3, c
                            // 10, divider 10 gives x = 3.6 * y.
                            ILinearNumExpr EQU_CapReq_Fulfillment2 = Cplex_Model.LinearNumExpr();
                            EQU_CapReq_Fulfillment2.AddTerm((a * b * c) / data.divider, ca.the_capreq.the_careplanalt.y_var);
                            EQU_CapReq_Fulfillment2.AddTerm(-1.0, ca.x_var);
                            EQU_CapReq_Fulfillment2.AddTerm(-1.0 * d_cap, ins.m_var[ca.Period - 1, eff_iter]);

                            Cplex_Model.AddGe(EQU_CapReq_Fulfillment2, (-1.0) * d_cap);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per resource group and period, contracted w divided by scaled supply must equal the sum
        /// of s over the competition intervals. Example: w total 3.5 against supply 5 gives a ratio
        /// of 0.7.
        /// </summary>
        public void AddConstraint_Res_Selection_Ratios(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr EQU_Res_Selection_Ratios = Cplex_Model.LinearNumExpr();
                    // Each w gets coefficient 1 / (RG_Timely_Capacity / divider), so a supply of
                    // zero in a period makes this coefficient infinite.
                    foreach (CC_Group ccg in rg.CC_List.FindAll(x => x.Period == (t_iter + 1)))
                        EQU_Res_Selection_Ratios.AddTerm((1.0 / (rg.RG_Timely_Capacity[t_iter] / data.divider)), ccg.w_var);

                    for (int comp_iter = 0; comp_iter < data.num_comp; comp_iter++)
                        EQU_Res_Selection_Ratios.AddTerm(-1.0, rg.s_var[t_iter, comp_iter]);

                    Cplex_Model.AddRange(0.0, EQU_Res_Selection_Ratios, 0.0);
                }
            }
        }

        /// <summary>
        /// Exactly one competition interval is chosen per resource group and period, because the z
        /// binaries sum to 1.
        /// </summary>
        public void AddConstraint_Res_Selection_Interval_Binaries(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr EQU_Res_Selection_Bin = Cplex_Model.LinearNumExpr();

                    for (int comp_iter = 0; comp_iter < data.num_comp; comp_iter++)
                        EQU_Res_Selection_Bin.AddTerm(1.0, rg.z_var[t_iter, comp_iter]);

                    Cplex_Model.AddRange(1.0, EQU_Res_Selection_Bin, 1.0);
                }
            }
        }

        /// <summary>
        /// Same pattern as the institution bounds, using Res_Comp_Fn_l columns 0 and 1. Example:
        /// with intervals [0, 0.5] and [0.5, 1], a ratio of 0.7 forces z for the second interval to
        /// 1 and s = 0.7 there.
        /// </summary>
        public void AddConstraint_Res_Selection_Interval_Bounds(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    for (int comp_iter = 0; comp_iter < data.num_comp; comp_iter++)
                    {
                        ILinearNumExpr EQU_Res_Selection_Interval_Bounds_UB = Cplex_Model.LinearNumExpr();
                        EQU_Res_Selection_Interval_Bounds_UB.AddTerm(data.Res_Comp_Fn_l[comp_iter, 0], rg.z_var[t_iter, comp_iter]);
                        EQU_Res_Selection_Interval_Bounds_UB.AddTerm(-1.0, rg.s_var[t_iter, comp_iter]);
                        Cplex_Model.AddRange(Double.MinValue, EQU_Res_Selection_Interval_Bounds_UB, 0.0);

                        ILinearNumExpr EQU_Res_Selection_Interval_Bounds_LB = Cplex_Model.LinearNumExpr();
                        EQU_Res_Selection_Interval_Bounds_LB.AddTerm(1.0, rg.s_var[t_iter, comp_iter]);
                        EQU_Res_Selection_Interval_Bounds_LB.AddTerm(-(data.Res_Comp_Fn_l[comp_iter, 1]), rg.z_var[t_iter, comp_iter]);
                        Cplex_Model.AddRange(Double.MinValue, EQU_Res_Selection_Interval_Bounds_LB, 0.0);
                    }
                }
            }
        }

        /// <summary>
        /// Bounds each transfer's patient utility d from above by the unit utility times u, but
        /// only under the chosen competition interval of the resource and the chosen efficiency
        /// interval of the institution. Every other pair is relaxed by a big-M.
        /// </summary>
        public void AddConstraint_Patients_Cap_Flow_Utility_Expression(DATA data)
        {


            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group gg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {

                    foreach (CT_Group ctg in gg.out_transfers_list)
                    {
                        // The indices passed to the utility function are 0-based: patient type x,
                        // institution type y, resource type z and care plan w. v is the 1-based
                        // period.
                        int x = ctg.the_to_group.CapGrouping_Type - 1;
                        int y = ctg.the_from_group.the_insgroup.IG_Type - 1;
                        int z = ctg.the_from_group.CapGrouping_Type - 1;
                        int w = ctg.the_from_group.CarePlanAlt_Type - 1;
                        int v = ctg.Period;

                        double val_1 = 0;
                        // First pass: finds the largest coefficient over all competition levels
                        // and efficiency factors, starting from 0. If every ratio is zero or
                        // negative, val_1 stays 0 and the big-M below becomes 0.
                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            double current_utility = data.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", x, y, z, w, comp, data, v);
                            double curr_utility_for_per_patient = current_utility;
                            curr_utility_for_per_patient = data.Normalize_Unit_Utilities(data, current_utility, "patient");
                            double curr_utility_for_per_unit = curr_utility_for_per_patient;
                            // Converts a per-patient utility to a per-capacity-unit utility for
                            // care plan type 2 by the ratio of the type 1 to type 2 requirements.
                            // Example: requirements 4 and 2 double the utility.
                            if (ctg.the_from_group.CarePlanAlt_Type == 2)
                                curr_utility_for_per_unit = curr_utility_for_per_patient * (data.std_cr_c[0] / data.std_cr_c[1]);


                            for (int eff = 0; eff < data.num_eff; eff++)
                                if ((curr_utility_for_per_unit / (data.Cap_Req_Coeff_Fn_j[eff, 2])) > val_1)
                                    val_1 = curr_utility_for_per_unit / (data.Cap_Req_Coeff_Fn_j[eff, 2]);
                        }


                        // The big-M is the largest coefficient times the scaled supply of the
                        // source resource group in the transfer's period. Example: coefficient
                        // 0.8, supply 50 and divider 10 give 4.
                        double largest_stock_in = val_1 * (ins.the_system.Res_Group_List.Find(x1 => x1.RG_Type == gg.CapGrouping_Type).RG_Timely_Capacity[(ctg.Period) - 1]);

                        largest_stock_in = largest_stock_in / data.divider;

                        // Second pass: adds one row per competition level and efficiency interval,
                        // recomputing the same utility as in the first pass.
                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            for (int eff = 0; eff < data.num_eff; eff++)
                            {
                                double current_utility = data.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", x, y, z, w, comp, data, v);
                                double curr_utility_for_per_patient = current_utility;
                                curr_utility_for_per_patient = data.Normalize_Unit_Utilities(data, current_utility, "patient");

                                double curr_utility_for_per_unit = curr_utility_for_per_patient;
                                if (ctg.the_from_group.CarePlanAlt_Type == 2)
                                    curr_utility_for_per_unit = curr_utility_for_per_patient * (data.std_cr_c[0] / data.std_cr_c[1]);


                                double curr_m_ins = data.Cap_Req_Coeff_Fn_j[eff, 2];
                                double curr_util_standardized_chosen_eff = curr_utility_for_per_unit;
                                // Dividing by the efficiency factor makes the coefficient depend
                                // on the interval. Example: utility 0.6 with factor 1.2 gives 0.5
                                // per unit of u.
                                curr_util_standardized_chosen_eff = (curr_utility_for_per_unit) / (curr_m_ins);


                                R_Group the_res = ins.the_system.Res_Group_List.Find(x1 => x1.RG_Type == gg.CapGrouping_Type);
                                ILinearNumExpr EQU_PatCapFlowUtility = Cplex_Model.LinearNumExpr();
                                EQU_PatCapFlowUtility.AddTerm(curr_util_standardized_chosen_eff, ctg.u_var);
                                EQU_PatCapFlowUtility.AddTerm(-1.0 * largest_stock_in, the_res.z_var[ctg.Period - 1, comp]);
                                EQU_PatCapFlowUtility.AddTerm(-1.0 * largest_stock_in, ins.m_var[ctg.Period - 1, eff]);
                                EQU_PatCapFlowUtility.AddTerm(-1.0, ctg.d_var);
                                // The row reads d <= coef * u + L * (2 - z - m). When both
                                // binaries are 1 this gives d <= coef * u; otherwise the bound
                                // grows by L or 2L. Because d is maximized, it rises to the active
                                // bound.
                                Cplex_Model.AddGe(EQU_PatCapFlowUtility, (-1.0) * largest_stock_in - (1.0 * largest_stock_in));

                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Same construction as the patient rows, but uses the institution utility function with
        /// normalization label "institution" and bounds e instead of d.
        /// </summary>
        public void AddConstraint_Institutions_Cap_Flow_Utility_Expression(DATA data)
        {


            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group gg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {

                    foreach (CT_Group ctg in gg.out_transfers_list)
                    {
                        int x = ctg.the_to_group.CapGrouping_Type - 1;
                        int y = ctg.the_from_group.the_insgroup.IG_Type - 1;
                        int z = ctg.the_from_group.CapGrouping_Type - 1;
                        int w = ctg.the_from_group.CarePlanAlt_Type - 1;

                        int v = ctg.Period;

                        double val_1 = 0;
                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            // Computes the utility for each competition level in the first pass so
                            // that the largest per-unit coefficient sets the big-M for this
                            // transfer.
                            double curr = data.Calculate_Institutions_Unit_Cap_Flow_Utility("Opt", x, y, z, w, comp, data, v);
                            double curr_utility_for_per_patient = curr;
                            curr_utility_for_per_patient = data.Normalize_Unit_Utilities(data, curr, "institution");

                            double curr_utility_for_per_unit = curr_utility_for_per_patient;
                            if (ctg.the_from_group.CarePlanAlt_Type == 2)
                                curr_utility_for_per_unit = curr_utility_for_per_patient * (data.std_cr_c[0] / data.std_cr_c[1]);

                            for (int eff = 0; eff < data.num_eff; eff++)
                                if ((curr_utility_for_per_unit / (data.Cap_Req_Coeff_Fn_j[eff, 2])) > val_1)
                                    val_1 = curr_utility_for_per_unit / (data.Cap_Req_Coeff_Fn_j[eff, 2]);
                        }


                        // The big-M again uses the source resource group's scaled supply in the
                        // transfer's period.
                        double largest_stock_in = val_1 * (ins.the_system.Res_Group_List.Find(x1 => x1.RG_Type == gg.CapGrouping_Type).RG_Timely_Capacity[(ctg.Period) - 1]);
                        largest_stock_in = largest_stock_in / data.divider;

                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            for (int eff = 0; eff < data.num_eff; eff++)
                            {
                                double curr = data.Calculate_Institutions_Unit_Cap_Flow_Utility("Opt", x, y, z, w, comp, data, v);
                                double curr_utility_for_per_patient = curr;
                                curr_utility_for_per_patient = data.Normalize_Unit_Utilities(data, curr, "institution");
                                double curr_utility_for_per_unit = curr_utility_for_per_patient;
                                if (ctg.the_from_group.CarePlanAlt_Type == 2)
                                    curr_utility_for_per_unit = curr_utility_for_per_patient * (data.std_cr_c[0] / data.std_cr_c[1]);

                                double curr_m_ins = data.Cap_Req_Coeff_Fn_j[eff, 2];
                                double curr_util_standardized_chosen_eff = curr_utility_for_per_unit;
                                curr_util_standardized_chosen_eff = (curr_utility_for_per_unit) / (curr_m_ins);

                                R_Group the_res = ins.the_system.Res_Group_List.Find(x1 => x1.RG_Type == gg.CapGrouping_Type);
                                ILinearNumExpr EQU_EffCapFlowUtility = Cplex_Model.LinearNumExpr();
                                EQU_EffCapFlowUtility.AddTerm(curr_util_standardized_chosen_eff, ctg.u_var);
                                EQU_EffCapFlowUtility.AddTerm(-1.0 * largest_stock_in, the_res.z_var[ctg.Period - 1, comp]);
                                EQU_EffCapFlowUtility.AddTerm(-1.0 * largest_stock_in, ins.m_var[ctg.Period - 1, eff]);
                                EQU_EffCapFlowUtility.AddTerm(-1.0, ctg.e_var);
                                // Row: e <= coef * u + L * (2 - z - m), active only when this
                                // competition level and efficiency interval are the chosen ones.
                                Cplex_Model.AddGe(EQU_EffCapFlowUtility, (-1.0) * largest_stock_in - (1.0 * largest_stock_in));

                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Same construction for resources: uses the resource utility function with label
        /// "resource" and bounds f on each transfer.
        /// </summary>
        public void AddConstraint_Resources_Cap_Flow_Utility_Expression(DATA data)
        {


            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group gg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {

                    foreach (CT_Group ctg in gg.out_transfers_list)
                    {
                        int x = ctg.the_to_group.CapGrouping_Type - 1;
                        int y = ctg.the_from_group.the_insgroup.IG_Type - 1;
                        int z = ctg.the_from_group.CapGrouping_Type - 1;
                        int w = ctg.the_from_group.CarePlanAlt_Type - 1;

                        int v = ctg.Period;

                        double val_1 = 0;
                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            // The first pass gives val_1, the largest per-unit coefficient over
                            // competition levels and efficiency factors.
                            double curr = data.Calculate_Resources_Unit_Cap_Flow_Utility("Opt", x, y, z, w, comp, data, v);
                            double curr_utility_for_per_patient = curr;
                            curr_utility_for_per_patient = data.Normalize_Unit_Utilities(data, curr, "resource");


                            double curr_utility_for_per_unit = curr_utility_for_per_patient;
                            if (ctg.the_from_group.CarePlanAlt_Type == 2)
                                curr_utility_for_per_unit = curr_utility_for_per_patient * (data.std_cr_c[0] / data.std_cr_c[1]);

                            for (int eff = 0; eff < data.num_eff; eff++)
                                if ((curr_utility_for_per_unit / (data.Cap_Req_Coeff_Fn_j[eff, 2])) > val_1)
                                    val_1 = curr_utility_for_per_unit / (data.Cap_Req_Coeff_Fn_j[eff, 2]);
                        }


                        // The big-M is val_1 times the scaled supply of the source resource group
                        // in the transfer's period.
                        double largest_stock_in = val_1 * (ins.the_system.Res_Group_List.Find(x1 => x1.RG_Type == gg.CapGrouping_Type).RG_Timely_Capacity[(ctg.Period) - 1]);

                        largest_stock_in = largest_stock_in / data.divider;

                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            for (int eff = 0; eff < data.num_eff; eff++)
                            {
                                double curr = data.Calculate_Resources_Unit_Cap_Flow_Utility("Opt", x, y, z, w, comp, data, v);
                                double curr_utility_for_per_patient = curr;
                                curr_utility_for_per_patient = data.Normalize_Unit_Utilities(data, curr, "resource");


                                double curr_utility_for_per_unit = curr_utility_for_per_patient;
                                if (ctg.the_from_group.CarePlanAlt_Type == 2)
                                    curr_utility_for_per_unit = curr_utility_for_per_patient * (data.std_cr_c[0] / data.std_cr_c[1]);

                                double curr_m_ins = data.Cap_Req_Coeff_Fn_j[eff, 2];
                                double curr_util_standardized_chosen_eff = curr_utility_for_per_unit;
                                curr_util_standardized_chosen_eff = (curr_utility_for_per_unit) / (curr_m_ins);

                                R_Group the_res = ins.the_system.Res_Group_List.Find(x1 => x1.RG_Type == gg.CapGrouping_Type);
                                ILinearNumExpr EQU_ResCapFlowUtility = Cplex_Model.LinearNumExpr();
                                EQU_ResCapFlowUtility.AddTerm(curr_util_standardized_chosen_eff, ctg.u_var);
                                EQU_ResCapFlowUtility.AddTerm(-1.0 * largest_stock_in, the_res.z_var[ctg.Period - 1, comp]);
                                EQU_ResCapFlowUtility.AddTerm(-1.0 * largest_stock_in, ins.m_var[ctg.Period - 1, eff]);
                                EQU_ResCapFlowUtility.AddTerm(-1.0, ctg.f_var);
                                // Row: f <= coef * u + L * (2 - z - m).
                                Cplex_Model.AddGe(EQU_ResCapFlowUtility, (-1.0) * largest_stock_in - (1.0 * largest_stock_in));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums the period 1 contracted capacities held by the simulation's institutions into the
        /// matching CC groups, then fixes each period 1 w to that sum divided by divider.
        /// GroupCapacity accumulates, so a second call on the same model adds the capacities again.
        /// </summary>
        public void AddConstraint_Initial_CCs(DATA data, SIMULATION MySim)
        {
            foreach (Institution myins in MySim.Sim_Model.Ins_List)
            {
                int time_index = 1;
                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                {
                    foreach (ContractedCap cc in myins.CC_List.FindAll(x => x.Period == time_index && x.CPA_Type == c_iter + 1))
                    {
                        // The simulation objects are matched to groups by IG_Type and RG_Type, and
                        // then by period 1 and care plan, to find the single CC group that
                        // receives the capacity.
                        I_Group ig_group = Ins_Group_List.Find(x => x.IG_Type == cc.the_ins.IG_Type);
                        R_Group rg_group = Res_Group_List.Find(x => x.RG_Type == cc.the_res.RG_Type);


                        CC_Group ccg = ig_group.CC_List.Find(x => x.Period == time_index && x.the_resgroup.RG_Type == rg_group.RG_Type && x.CPA_Type == cc.CPA_Type);
                        ccg.GroupCapacity = ccg.GroupCapacity + cc.Capacity;

                    }
                }

            }

            // Every period 1 CC group gets a row, including groups no simulation contract matched.
            // Those keep GroupCapacity 0 and are fixed at w = 0.
            foreach (I_Group ig_group in Ins_Group_List)
            {
                foreach (CC_Group ccg in ig_group.CC_List.FindAll(x => x.Period == 1))
                {
                    ILinearNumExpr res_cap_add_cons = Cplex_Model.LinearNumExpr();
                    res_cap_add_cons.AddTerm(1.0, ccg.w_var);
                    double capacity = ccg.GroupCapacity;
                    capacity = capacity / data.divider;
                    // Equal lower and upper bounds fix w exactly. Example: 40 contracted units
                    // with divider 10 fix w at 4.
                    Cplex_Model.AddRange(capacity, res_cap_add_cons, capacity);
                }
            }
        }

        /// <summary>
        /// Keeps the objectives of actors solved earlier from dropping more than a delta fraction.
        /// The actor whose Seq is 1 goes first, and the order is a fixed cycle: patients,
        /// institutions, resources when PP_Seq is 1; resources, patients, institutions when RP_Seq
        /// is 1; institutions, resources, patients when IP_Seq is 1.
        /// </summary>
        public void Add_Prev_Objective_Constraints(DATA data, OPT_MODEL[,] Opt_Framework, int PP_Seq, int IP_Seq, int RP_Seq, double[,] delta)
        {

            // In iteration 1, phase 1 gets nothing. Phase 2 protects the phase 1 actor, and phase
            // 3 protects the actors of phases 1 and 2.
            if (iteration_ID == 1) //ADD SAME
            {
                if (phase_ID == 2)
                {
                    if (PP_Seq == 1)
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    if (RP_Seq == 1)
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    if (IP_Seq == 1)
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                }

                if (phase_ID == 3)
                {
                    if (PP_Seq == 1)
                    {
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (RP_Seq == 1)
                    {
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (IP_Seq == 1)
                    {
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                }
            }

            if (iteration_ID > 1)
            {

                // From iteration 2 on, phase 1 protects all three actors from their latest solves
                // in the previous iteration. Only the actor optimized in this phase, whose value
                // is taken from the same phase last iteration, also gets the previous best bound
                // as its upper limit.
                if (phase_ID == 1)
                {
                    if (PP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        // Cleared right after the first call, so only the constraints of the actor
                        // optimized now carry the upper bound.
                        this.Objective_UB_Valid = false;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID + 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (RP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID + 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (IP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID + 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                }

                // Phase 2 takes its own actor and the phase 3 actor from the previous iteration,
                // and the phase 1 actor from this iteration, which was solved just before.
                if (phase_ID == 2)
                {


                    if (PP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (RP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (IP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                }

                // Phase 3 takes its own actor from the previous iteration and both earlier actors
                // from this iteration, phases 1 and 2.
                if (phase_ID == 3)
                {
                    if (PP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }

                    if (RP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (IP_Seq == 1)
                    {
                        this.Objective_UB_Valid = true;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        this.Objective_UB_Valid = false;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                }
            }


        }

        /// <summary>
        /// Adds one row per patient group: the sum of d on transfers into its level 2 nodes in its
        /// entry period, across all institutions, must be at least (1 - delta) times the same sum
        /// in the chosen earlier model.
        /// </summary>
        public void Add_Prev_Pat_Obj_Constraint(int prev_iteration, int prev_phase, OPT_MODEL[,] Opt_Framework, double[,] delta, DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            // delta is indexed [iteration - 1, phase - 1] of the earlier model, so each earlier
            // solve has its own allowed loss.
            double prev_val = delta[prev_iteration - 1, prev_phase - 1];

            foreach (P_Group pg in this.Overall_Pat_Group_List)
            {
                ILinearNumExpr prev_pat_obj = Cplex_Model.LinearNumExpr();
                double sum = 0;

                int period_iter = pg.Entry_Period;

                foreach (I_Group ins in this.Ins_Group_List)
                {
                    foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2 && x.CapGrouping_Type == pg.PG_Type && x.Period == period_iter))
                    {
                        foreach (CT_Group ctg in cg.in_transfers_list)
                        {

                            prev_pat_obj.AddTerm(1.0, ctg.d_var);
                            // Maps each transfer to its counterpart in the earlier model by
                            // InsGroupID, capgrouping_ID and CTGroup_ID, and reads its solved d.
                            // That earlier model must still hold its solution.
                            sum += Opt_Framework[prev_iteration - 1, prev_phase - 1].Cplex_Model.GetValue(Opt_Framework[prev_iteration - 1, prev_phase - 1].Ins_Group_List.Find(x => x.InsGroupID == ins.InsGroupID).CapGrouping_list.Find(x => x.capgrouping_ID == cg.capgrouping_ID).in_transfers_list.Find(x => x.CTGroup_ID == ctg.CTGroup_ID).d_var);
                        }
                    }
                }

                // Example: delta 0.05 and an earlier sum of 200 give a lower bound of 190. With
                // delta 0 the earlier value must be matched.
                double lb = (1 - prev_val) * sum;
                double ub = Double.PositiveInfinity;
                // When the flag is set, the earlier model's best objective bound becomes the upper
                // end of this group's range. Otherwise the range is open above.
                if (this.Objective_UB_Valid)
                {
                    double curr_obj_ub = Opt_Framework[prev_iteration - 1, prev_phase - 1].Objective_UB;
                    ub = curr_obj_ub;

                }
                Cplex_Model.AddRange(lb, prev_pat_obj, ub);
            }
        }

        /// <summary>
        /// Adds one row per institution group and period: the sum of e on transfers leaving its
        /// level 1 nodes must keep (1 - delta) of the earlier model's sum.
        /// </summary>
        public void Add_Prev_Ins_Obj_Constraint(int prev_iteration, int prev_phase, OPT_MODEL[,] Opt_Framework, double[,] delta, DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            double prev_val = delta[prev_iteration - 1, prev_phase - 1];
            foreach (I_Group ins in this.Ins_Group_List)
            {
                for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
                {
                    ILinearNumExpr prev_ins_obj = Cplex_Model.LinearNumExpr();
                    double sum = 0;

                    foreach (CG_Group cgg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1 && x.Period == period_iter))
                    {
                        foreach (CT_Group ctg in cgg.out_transfers_list)
                        {

                            prev_ins_obj.AddTerm(1.0, ctg.e_var);
                            // Reads the earlier solved e of the matching transfer through the same
                            // ID chain.
                            sum += Opt_Framework[prev_iteration - 1, prev_phase - 1].Cplex_Model.GetValue(Opt_Framework[prev_iteration - 1, prev_phase - 1].Ins_Group_List.Find(x => x.InsGroupID == ins.InsGroupID).CapGrouping_list.Find(x => x.capgrouping_ID == cgg.capgrouping_ID).out_transfers_list.Find(x => x.CTGroup_ID == ctg.CTGroup_ID).e_var);
                        }
                    }



                    // Same bounds as the patient rows: a lower bound of (1 - delta) * sum, and the
                    // earlier Objective_UB as the upper end only while the flag is set.
                    double lb = (1 - prev_val) * sum;
                    double ub = Double.PositiveInfinity;
                    if (this.Objective_UB_Valid)
                    {
                        double curr_obj_ub = Opt_Framework[prev_iteration - 1, prev_phase - 1].Objective_UB;
                        ub = curr_obj_ub;
                    }
                    Cplex_Model.AddRange(lb, prev_ins_obj, ub);

                }
            }
        }

        /// <summary>
        /// Adds one row per resource group and period: f summed over transfers leaving level 1
        /// nodes of that resource type, across all institutions, must keep (1 - delta) of the
        /// earlier sum.
        /// </summary>
        public void Add_Prev_Res_Obj_Constraint(int prev_iteration, int prev_phase, OPT_MODEL[,] Opt_Framework, double[,] delta, DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            double prev_val = delta[prev_iteration - 1, prev_phase - 1];
            foreach (R_Group rg in this.Res_Group_List)
            {
                for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
                {
                    ILinearNumExpr prev_res_obj = Cplex_Model.LinearNumExpr();
                    double sum = 0;

                    foreach (I_Group ins in this.Ins_Group_List)
                    {
                        foreach (CG_Group cgg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1 && x.CapGrouping_Type == rg.RG_Type && x.Period == period_iter))
                        {
                            foreach (CT_Group ctg in cgg.out_transfers_list)
                            {
                                prev_res_obj.AddTerm(1.0, ctg.f_var);
                                // Earlier values are matched by institution, group and transfer
                                // IDs and read as the solved f of the earlier model.
                                sum += Opt_Framework[prev_iteration - 1, prev_phase - 1].Cplex_Model.GetValue(Opt_Framework[prev_iteration - 1, prev_phase - 1].Ins_Group_List.Find(x => x.InsGroupID == ins.InsGroupID).CapGrouping_list.Find(x => x.capgrouping_ID == cgg.capgrouping_ID).out_transfers_list.Find(x => x.CTGroup_ID == ctg.CTGroup_ID).f_var);
                            }

                        }
                    }

                    double lb = (1 - prev_val) * sum;
                    double ub = Double.PositiveInfinity;
                    if (this.Objective_UB_Valid)
                    {
                        double curr_obj_ub = Opt_Framework[prev_iteration - 1, prev_phase - 1].Objective_UB;
                        ub = curr_obj_ub;
                    }
                    Cplex_Model.AddRange(lb, prev_res_obj, ub);

                }

            }
        }

        /// <summary>
        /// The central model maximizes the unweighted total of every transfer's d, e and f
        /// together, so patient, institution and resource utilities trade off one for one.
        /// </summary>
        public void Add_Central_Objective_Function(DATA data)
        {
            ILinearNumExpr CENTRAL_OBJECTIVE = Cplex_Model.LinearNumExpr();
            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        CENTRAL_OBJECTIVE.AddTerm(1.0, ctg.d_var);
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        CENTRAL_OBJECTIVE.AddTerm(1.0, ctg.e_var);
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        CENTRAL_OBJECTIVE.AddTerm(1.0, ctg.f_var);
                    }
                }
            }

            // AddMaximize sets the single objective of the model, so it is called once per model.
            IObjective CENTRALOBJFN = Cplex_Model.AddMaximize(CENTRAL_OBJECTIVE, "central obj fn.");
        }

        /// <summary>
        /// Picks the objective of the actor whose sequence number equals this phase. With PP_Seq 1,
        /// IP_Seq 2 and RP_Seq 3, phase 2 maximizes the institutions' e values.
        /// </summary>
        public void Add_Objective_Function(DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {


            // follow the order of these - without any harm to flexibility
            if (phase_ID == PP_Seq) Patients_Objective_Fn(data);
            if (phase_ID == IP_Seq) Institutions_Objective_Fn(data);
            if (phase_ID == RP_Seq) Resources_Objective_Fn(data);
        }

        /// <summary>
        /// Maximizes the total d over all transfers, read from each level 1 node's outgoing list.
        /// </summary>
        public void Patients_Objective_Fn(DATA data)
        {
            ILinearNumExpr PATIENT_OBJECTIVE = Cplex_Model.LinearNumExpr();

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        PATIENT_OBJECTIVE.AddTerm(1.0, ctg.d_var);
                    }
                }
            }
            IObjective PATOBJFN = Cplex_Model.AddMaximize(PATIENT_OBJECTIVE, "patients obj fn.");


        }

        /// <summary>
        /// Maximizes the total e over all transfers.
        /// </summary>
        public void Institutions_Objective_Fn(DATA data)
        {
            ILinearNumExpr INS_OBJECTIVE = Cplex_Model.LinearNumExpr();
            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        INS_OBJECTIVE.AddTerm(1.0, ctg.e_var);
                    }
                }
            }
            IObjective INSOBJFN = Cplex_Model.AddMaximize(INS_OBJECTIVE, "institutions obj fn.");

        }

        /// <summary>
        /// Maximizes the total f over all transfers.
        /// </summary>
        public void Resources_Objective_Fn(DATA data)
        {
            ILinearNumExpr RES_OBJECTIVE = Cplex_Model.LinearNumExpr();
            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        RES_OBJECTIVE.AddTerm(1.0, ctg.f_var);
                    }
                }
            }
            IObjective RESOBJFN = Cplex_Model.AddMaximize(RES_OBJECTIVE, "resources obj fn.");
        }

        /// <summary>
        /// Writes the model in LP format under models_solutions. The central model's file name
        /// carries only problem_ID; framework models add _k iteration and _m phase, for example
        /// model_p3_k2_m1.lp.
        /// </summary>
        public void Export_Model_to_File(DATA data, string Opt_Problem_Type)
        {
            if (Opt_Problem_Type == "Central_Opt")
                Cplex_Model.ExportModel("models_solutions/central_opt_p" + data.problem_ID.ToString() + ".lp");
            else
                Cplex_Model.ExportModel("models_solutions/model_p" + data.problem_ID.ToString() + "_k" + iteration_ID.ToString() + "_m" + phase_ID.ToString() + ".lp");
        }

        /// <summary>
        /// Solves with a time limit chosen by position: k = 0 with m = 0 is the central model, k =
        /// 1 with m = 1 is the first framework solve, and every other solve uses the regular limit.
        /// An Unknown status restarts the solve with double the limit.
        /// </summary>
        public void Solve_Model(int k, int m, DATA data, string Opt_Problem_Type)
        {
            //SOLVE THE MODEL
            int CPLEX_ERROR_SIGNAL = -1;
            // Seconds, as CPLEX's TiLim parameter expects.
            int TIMELIMIT;
            //TimeLimit logic
            if (k == 0 && m == 0)
                TIMELIMIT = data.Central_Opt_Soln_Time;
            else if (k == 1 && m == 1)
                TIMELIMIT = data.Opt_Framework_Initial_Soln_Time;
            else
                TIMELIMIT = data.Opt_Framework_Regular_Soln_Time;


            // Every status except Unknown sets a signal and leaves the loop. Unknown sets signal
            // 4, and the next pass doubles the limit before solving again.
            while (true)
            {
                // Example: a 300 second limit becomes 600, then 1200, for as long as CPLEX keeps
                // returning Unknown.
                if (CPLEX_ERROR_SIGNAL == 4)
                {
                    TIMELIMIT *= 2;
                    Console.WriteLine("                    ...........................");
                    Console.WriteLine("                    ......CPLEX IS RESTARTING WITH double TIME !!!... (=" + TIMELIMIT.ToString() + " SECONDS)");
                    Console.WriteLine("                    ...........................");
                }

                double CplexTimeStart = Cplex_Model.CplexTime;

                // The central model never gets a MIP start. The first framework solve uses one
                // only if earlier values exist, and later solves always reuse prev_values from the
                // previous solve with this model's prev_vars.
                if (k != 0 || m != 0)
                {
                    if (k == 1 && m == 1)
                    {
                        if (the_opt_methodology.prev_values != null)
                            Cplex_Model.AddMIPStart(the_opt_methodology.prev_vars, the_opt_methodology.prev_values);
                    }
                    else
                        Cplex_Model.AddMIPStart(the_opt_methodology.prev_vars, the_opt_methodology.prev_values);
                }

                // Each pass sets the time limit, a 1% relative MIP gap and a working memory of
                // 4096 megabytes.
                Cplex_Model.SetParam(Cplex.DoubleParam.TiLim, TIMELIMIT);
                Cplex_Model.SetParam(Cplex.DoubleParam.EpGap, 0.01);
                Cplex_Model.SetParam(Cplex.DoubleParam.WorkMem, 4096);

                Cplex_Model.Solve();

                double CplexTimeEnd = Cplex_Model.CplexTime;
                Soln_Time = CplexTimeEnd - CplexTimeStart;

                // Optimal and Feasible both count as success for the steps after the loop.
                if (Cplex_Model.GetStatus() == Cplex.Status.Optimal)
                {
                    CPLEX_ERROR_SIGNAL = 1;
                    break;
                }
                else if (Cplex_Model.GetStatus() == Cplex.Status.Feasible)
                {
                    CPLEX_ERROR_SIGNAL = 2;
                    break;
                }
                else if (Cplex_Model.GetStatus() == Cplex.Status.Infeasible)
                {
                    CPLEX_ERROR_SIGNAL = 3;
                    break;
                }
                else if (Cplex_Model.GetStatus() == Cplex.Status.Unknown) // most likely time limit reached
                {
                    // Unknown does not break, so the loop runs again with the doubled limit.
                    CPLEX_ERROR_SIGNAL = 4;
                }
                else if (Cplex_Model.GetStatus() == Cplex.Status.Unbounded)
                {
                    CPLEX_ERROR_SIGNAL = 5;
                    break;
                }
                else if (Cplex_Model.GetStatus() == Cplex.Status.InfeasibleOrUnbounded)
                {
                    CPLEX_ERROR_SIGNAL = 6;
                    break;
                }
                else if (Cplex_Model.GetStatus() == Cplex.Status.Error)
                {
                    CPLEX_ERROR_SIGNAL = 7;
                    break;
                }
            }

            // Results are stored only for Optimal or Feasible. For any other status no warm start,
            // gap or solution file is written.
            if (CPLEX_ERROR_SIGNAL == 1 || CPLEX_ERROR_SIGNAL == 2)
            {
                if (the_opt_methodology != null)
                {
                    // Saves this solve's values for the next model's MIP start, then releases the
                    // large variable buffer and resets the counter so the next model can fill them
                    // again.
                    the_opt_methodology.prev_values = Cplex_Model.GetValues(the_opt_methodology.prev_vars);
                    the_opt_methodology.vars = null;
                    the_opt_methodology.prev_vars = null;
                    the_opt_methodology.vars_iter = 0;
                }

                // MIPRelativeGap at the end of the solve, kept for reporting.
                this.Gap_Value = Cplex_Model.MIPRelativeGap;

                // Solution file names follow the same pattern as Export_Model_to_File, without the
                // models_solutions folder.
                if (Opt_Problem_Type == "Central_Opt")
                    Cplex_Model.WriteSolution("soln_central_opt_p" + data.problem_ID.ToString() + ".lp");
                else
                    Cplex_Model.WriteSolution("soln_framework_opt_p" + data.problem_ID.ToString() + "_k" + iteration_ID.ToString() + "_m" + phase_ID.ToString() + ".lp");
            }
        }

        /// <summary>
        /// Copies every solved variable into the matching *_value fields, adds d, e and f into the
        /// per-actor arrays in unscaled units, and stores the objective and best bound. It needs a
        /// successful solve, because GetValue on an unsolved model fails.
        /// </summary>
        public void Record_Objective_Value_and_Solutions(DATA data)
        {
            //Record_Solution_Values
            foreach (P_Group pg in Overall_Pat_Group_List)
            {
                foreach (CPA_Group cp in pg.Alt_CP_List)
                {
                    cp.y_value = Cplex_Model.GetValue(cp.y_var);
                }
            }


            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CA_Group ca in cg.CA_list)
                    {
                        ca.x_value = Cplex_Model.GetValue(ca.x_var);
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ctg in cg.out_transfers_list)
                    {
                        // u is read through level 1 outgoing lists and d, e and f through level 2
                        // incoming lists. Both walks reach the same transfer objects.
                        ctg.u_value = Cplex_Model.GetValue(ctg.u_var);
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CC_Group cc in cg.CC_List)
                    {
                        cc.v_value = Cplex_Model.GetValue(cc.v_var);

                        cc.w_value = Cplex_Model.GetValue(cc.w_var);

                        // h and f are read only for periods up to num_t_opt - Lead_Time. Example:
                        // 10 periods and a lead time of 2 read periods 1 to 8 and leave the rest
                        // unchanged.
                        if (cc.Period <= data.num_t_opt - cc.the_resgroup.Lead_Time)
                        {
                            cc.h_value = Cplex_Model.GetValue(cc.h_var);

                            cc.f_value = Cplex_Model.GetValue(cc.f_var);

                        }
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                {
                    for (int eff_iter = 0; eff_iter < data.num_eff; eff_iter++)
                    {
                        ins.m_value[time_iter, eff_iter] = Cplex_Model.GetValue(ins.m_var[time_iter, eff_iter]);

                        ins.n_value[time_iter, eff_iter] = Cplex_Model.GetValue(ins.n_var[time_iter, eff_iter]);
                    }
                }
            }

            foreach (R_Group rg in Res_Group_List)
            {
                for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                {
                    for (int comp_iter = 0; comp_iter < data.num_comp; comp_iter++)
                    {
                        rg.z_value[time_iter, comp_iter] = Cplex_Model.GetValue(rg.z_var[time_iter, comp_iter]);

                        rg.s_value[time_iter, comp_iter] = Cplex_Model.GetValue(rg.s_var[time_iter, comp_iter]);
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CT_Group ctg in cg.in_transfers_list)
                    {
                        ctg.d_value = Cplex_Model.GetValue(ctg.d_var);

                        ctg.e_value = Cplex_Model.GetValue(ctg.e_var);

                        ctg.f_value = Cplex_Model.GetValue(ctg.f_var);
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                foreach (CG_Group cg in ins.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CT_Group ctg in cg.in_transfers_list)
                    {
                        // Each transfer's d counts toward its patient type, e toward its
                        // institution type and f toward its source resource type, each in the
                        // level 2 node's period and multiplied back by data.divider.
                        PatGroup_Obj_Values_pg_t[cg.CapGrouping_Type - 1, cg.Period - 1] += (ctg.d_value * data.divider);
                        InsGroup_Obj_Values_ig_t[ins.IG_Type - 1, cg.Period - 1] += (ctg.e_value * data.divider);
                        ResGroup_Obj_Values_rg_t[ctg.the_from_group.CapGrouping_Type - 1, cg.Period - 1] += (ctg.f_value * data.divider);
                    }
                }
            }
            // Objective_UB is what later models read as their upper limit in
            // Add_Prev_*_Obj_Constraint.
            Objective_Value = Cplex_Model.GetObjValue();
            Objective_UB = Cplex_Model.BestObjValue;
        }

        /// <summary>
        /// Turns recorded solution values into report statistics. It must run after
        /// Record_Objective_Value_and_Solutions, because it reads the stored w, v, y, z and m
        /// values and not the Cplex model.
        /// </summary>
        public void Calculate_and_Record_Statistics(DATA data)
        {

            //PrimaryStatistics
            double total_utilization = 0;
            double total_capacity = 0;

            for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
            {
                for (int ig_iter = 1; ig_iter <= data.num_ig; ig_iter++)
                {
                    I_Group curr_ins = Ins_Group_List.Find(x => x.IG_Type == ig_iter);

                    // Both totals are reset for each institution and period, so each efficiency
                    // value covers one cell only.
                    total_utilization = 0.0;
                    total_capacity = 0.0;

					foreach (CG_Group my_cg in curr_ins.CapGrouping_list.FindAll(x => x.Period == period_iter && x.CapGrouping_Level==1))
					{
						if (my_cg.CC_List != null)
						{
							foreach (CC_Group my_ccg in my_cg.CC_List)
							{
								// Values at or below data.epsilon are treated as zero and skipped,
								// so solver noise does not show up as capacity.
								if (my_ccg.the_instant_group.CarePlanAlt_Type == 1)
								{
									// institution has capacity for that period
									if (my_ccg.w_value > data.epsilon)
									{
										Contracted_Hospital_Capacity_ig_t[ig_iter - 1, period_iter - 1] += (my_ccg.w_value * data.divider);
										total_capacity += (my_ccg.w_value * data.divider);
									}

									// INSTITUTION IS EFFICIENT FOR THIS PERIOD IN THIS TYPE OF WORK
									if (my_ccg.v_value > data.epsilon)
									{
										Utilized_Hospital_Capacity_ig_t[ig_iter - 1, period_iter - 1] += (my_ccg.v_value * data.divider);
										total_utilization += (my_ccg.v_value * data.divider);
									}

								}
								else if (my_ccg.the_instant_group.CarePlanAlt_Type == 2)
								{
									// institution has capacity for that period
									if (my_ccg.w_value > data.epsilon)
									{
										Contracted_HomeCare_Capacity_ig_t[curr_ins.IG_Type - 1, period_iter - 1] += (my_ccg.w_value * data.divider);
										total_capacity += (my_ccg.w_value * data.divider);
									}

									// INSTITUTION IS EFFICIENT FOR THIS PERIOD IN THIS TYPE OF WORK
									if (my_ccg.v_value > data.epsilon)
									{
										Utilized_HomeCare_Capacity_ig_t[ig_iter - 1, period_iter - 1] += (my_ccg.v_value * data.divider);
										total_utilization += (my_ccg.v_value * data.divider);
									}

								}
							}
						}
					}



                    // Example: 30 units utilized out of 40 contracted gives 0.75. With no
                    // contracted capacity, -1.0 marks the cell as having no ratio.
                    if (total_capacity > data.epsilon)
                        Institution_Efficiency_ig_t[ig_iter - 1, period_iter - 1] = (total_utilization / (total_capacity));
                    else
                        Institution_Efficiency_ig_t[ig_iter - 1, period_iter - 1] = -1.0;
                }
            }

            // Available supply comes from RG_Timely_Capacity, which was never divided. Contracted
            // w is multiplied back by divider, so both are in the same units.
            for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
            {
                for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
                {
                    foreach (R_Group rg in Res_Group_List.FindAll(x => x.RG_Type == rg_iter))
                    {
                        // RG_Timely_Capacity is already unscaled, as are the contracted figures
                        // once multiplied back by the divider.
                        double time_cap = rg.RG_Timely_Capacity[period_iter - 1];
                        Available_Resource_Capacity_rg_t[rg_iter - 1, period_iter - 1] += time_cap;

                        foreach (CC_Group ccg in rg.CC_List.FindAll(x => x.Period == period_iter))
                        {
                            if (ccg.w_value > data.epsilon)
                                Contracted_Resource_Capacity_rg_t[rg_iter - 1, period_iter - 1] += (ccg.w_value * data.divider);
                        }
                    }
                }
            }

            // Adds the y of every home care alternative (type 2) above epsilon. Example: y values
            // 0.3 and 0.2 at two institutions give a ratio of 0.5 for that patient type and
            // period.
            for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
            {
                foreach (P_Group pg in Overall_Pat_Group_List.FindAll(x => x.Entry_Period == period_iter))
                {
                    foreach (CPA_Group cp in pg.Alt_CP_List.FindAll(x => x.CPA_Type == 2 && x.y_value > data.epsilon))
                    {
                        P_HomeCare_Ratio_Opt_pg_t[pg.PG_Type - 1, period_iter - 1] += (cp.y_value);
                    }
                }
            }

            foreach (R_Group rg in Res_Group_List)
            {
                for (int period_iter = 0; period_iter < data.num_t_opt; period_iter++)
                {
                    for (int comp_iter = 0; comp_iter < data.num_comp; comp_iter++)
                    {
                        // A binary may come back just below 1, so it is read as chosen above 0.5.
                        if (rg.z_value[period_iter, comp_iter] > 0.5)
                            R_Comp_Level_Opt_rg_t[rg.RG_Type - 1, period_iter] = comp_iter;
                    }
                }
            }

            foreach (I_Group ins in Ins_Group_List)
            {
                for (int period_iter = 0; period_iter < data.num_t_opt; period_iter++)
                {
                    for (int eff_iter = 0; eff_iter < data.num_eff; eff_iter++)
                    {
                        // The same 0.5 threshold is used for the institution's efficiency
                        // binaries. If no m value passes it, the cell keeps 0.
                        if (ins.m_value[period_iter, eff_iter] > 0.5)
                            I_Efficiency_Level_Opt_ig_t[ins.IG_Type - 1, period_iter] = eff_iter;
                    }
                }
            }

            //ENDOFPRIMARY
        }



        /// <summary>
        /// Builds a header row such as "Iter ;Phase ;Label;t1;t2;t3" for three periods. The body
        /// rows written by the reporters follow the same semicolon layout.
        /// </summary>
        public string Write_Opt_Periods_Header(DATA data, string stat_phrase)
        {
            string line = "Iter ;Phase ;" + stat_phrase;
            for (int t = 1; t <= data.num_t_opt; t++)
                line = line + ";t" + t.ToString();

            return line;
        }

        /// <summary>
        /// Joins one row of the array over num_t periods, each value followed by ";". Example: 1.5
        /// and 2 give "1.5;2;". Concatenating onto null starts from an empty string, but with num_t
        /// 0 the result stays null.
        /// </summary>
        public string Write_Array_Through_Time(DATA data, int row_index, int num_t, double[,] array)
        {
            string line = null;

            for (int t = 0; t < num_t; t++)
                line = line + array[row_index, t].ToString() + ";";

            return line;
        }

        /// <summary>
        /// Writes "-;" per period so that model cells with no solve keep the same column count. The
        /// row index and array are not read.
        /// </summary>
        public string Write_Blanks_Through_Time(DATA data, int row_index, int num_t, double[,] array)
        {
            string line = null;

            for (int t = 0; t < num_t; t++)
                line = line + "-;";

            return line;
        }

        /// <summary>
        /// Sums each period's column over the first num_rows rows. Example: rows (1, 2) and (3, 4)
        /// give "4;6;".
        /// </summary>
        public string Write_Array_Timely_Totals(DATA data, int num_rows, int num_t, double[,] array)
        {
            string line = null;

            for (int t = 0; t < num_t; t++)
            {
                double t_col_total = 0.0;

                for (int r = 0; r < num_rows; r++)
                    t_col_total += array[r, t];

                line = line + t_col_total.ToString() + ";";
            }

            return line;
        }

        /// <summary>
        /// Writes each actor's utility rows: first the central model as iteration 0 and phase 0,
        /// then every framework cell up to curr_iteration and num_m phases. Empty cells are printed
        /// as dashes.
        /// </summary>
        public void Utilities_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("ACTORS' UTILITIES");
            text.WriteLine(" ");

#region patient_utility_values_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Patient Group Utilities"));

            int iter = 0;
            int iter2 = 0;


            // The incoming my_array is replaced here, so the rows come from the central model's
            // stored statistics.
            my_array = the_opt_methodology.Central_Opt_Model.PatGroup_Obj_Values_pg_t;

            for (int j = 1; j <= data.num_pg; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "PG_" + j.ToString() + "Utility;" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";PG_Total_Utility;" + Write_Array_Timely_Totals(data, data.num_pg, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    // A null framework cell means that iteration and phase have no model, so
                    // placeholders keep the row count per cell fixed.
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].PatGroup_Obj_Values_pg_t;

                        for (int j = 1; j <= data.num_pg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "PG_" + j.ToString() + "Utility;" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";" + "PG_Total_Utility" + ";" + Write_Array_Timely_Totals(data, data.num_pg, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_pg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "PG_Utility" + j.ToString() + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";" + "PG_Total_Utility" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }

            text.WriteLine(" ");
#endregion patient_utility_values_over_time
#region institution_utility_values_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Institution Group Utilities"));

            iter = 0;
            iter2 = 0;
					

            my_array = the_opt_methodology.Central_Opt_Model.InsGroup_Obj_Values_ig_t;

            for (int j = 1; j <= data.num_ig; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_" + j.ToString() + "_Utility" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";IG_Total_Utility" + ";" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].InsGroup_Obj_Values_ig_t;

                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_Utility" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";" + "IG_Total_Utility" + ";" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_Utility" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";" + "IG_Total_Utility" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }

            text.WriteLine(" ");
#endregion institution_utility_values_over_time
#region resource_utility_values_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Resource Group Utilities"));

            iter = 0;
            iter2 = 0;
					

            my_array = the_opt_methodology.Central_Opt_Model.ResGroup_Obj_Values_rg_t;

            for (int j = 1; j <= data.num_rg; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "RG_" + j.ToString() + "_Utility" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";RG_Total_Utility" + ";" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].ResGroup_Obj_Values_rg_t;

                        for (int j = 1; j <= data.num_rg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "RG_" + j.ToString() + "_Utility" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";" + "RG_Total_Utility" + ";" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_rg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "RG_" + j.ToString() + "_Utility" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";" + "RG_Total_Utility" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
#endregion resource_utility_values_over_time
        }

        /// <summary>
        /// Writes four blocks in the same central-then-framework layout: hospital contracts, home
        /// care contracts, institution efficiencies and resource contracts. All values are in
        /// unscaled units.
        /// </summary>
        public void Contracts_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("");//empty row
            text.WriteLine("INSTITUTION HOSPITAL CARE CONTRACTS");
            text.WriteLine("");//empty row

#region institution_hospital_capacity_contracts_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Institutions' Hospital Capacity Contracts"));

            int iter = 0;
            int iter2 = 0;

            my_array = the_opt_methodology.Central_Opt_Model.Contracted_Hospital_Capacity_ig_t;

            for (int j = 1; j <= data.num_ig; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_" + j.ToString() + "_Hospital_Cap" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_Total_Hospital_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].Contracted_Hospital_Capacity_ig_t;

                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_Hospital_Cap" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";IG_Total_Hospital_Cap" + ";" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_Hospital_Cap" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";" + "IG_Total_Hospital_Cap" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
#endregion institution_hospital_capacity_contracts_over_time
            text.WriteLine("");//empty row
            text.WriteLine("INSTITUTION HOME CARE CONTRACTS");
            text.WriteLine("");//empty row
#region institution_homecare_capacity_contracts_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Institutions' Home Care Capacity Contracts"));

            iter = 0;
            iter2 = 0;
			

            my_array = the_opt_methodology.Central_Opt_Model.Contracted_HomeCare_Capacity_ig_t;

            for (int j = 1; j <= data.num_ig; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_" + j.ToString() + "_HomeCare_Cap" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";IG_Total_HomeCare_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].Contracted_HomeCare_Capacity_ig_t;

                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_HomeCare_Cap" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";IG_Total_HomeCare_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_HomeCare_Cap" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";" + "IG_Total_HomeCare_Cap" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
#endregion institution_homecare_capacity_contracts_over_time
            text.WriteLine("");//empty row
            text.WriteLine("INSTITUTION EFFICIENCIES (%)");
            text.WriteLine("");//empty row
#region institution_efficiency_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter = 0;
            iter2 = 0;
			

            my_array = the_opt_methodology.Central_Opt_Model.Institution_Efficiency_ig_t;

            for (int j = 1; j <= data.num_ig; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_" + j.ToString() + "_Utilized/Contracted" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            // The total row adds the per-group ratios, including any -1.0 cells, rather than
            // dividing total utilization by total capacity.
            line = iter.ToString() + ";" + iter2.ToString() + ";IG_Total_System_Utilized/Contracted" + ";" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    // Framework cells in the efficiency block get no total row, unlike the other
                    // blocks.
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].Institution_Efficiency_ig_t;

                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_Utilized/Contracted" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_Utilized/Contracted" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                    }
                }
            }
#endregion institution_efficiency_over_time
            text.WriteLine("");//empty row
            text.WriteLine("RESOURCES' CAPACITY CONTRACTS");
            text.WriteLine("");//empty row
#region resources_capacity_contracts_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "Resource Group Contracts"));

            iter = 0;
            iter2 = 0;
			

            my_array = the_opt_methodology.Central_Opt_Model.Contracted_Resource_Capacity_rg_t;

            for (int j = 1; j <= data.num_rg; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "RG_" + j.ToString() + "_contracted" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";Total_Res_Contracted" + ";" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].Contracted_Resource_Capacity_rg_t;

                        for (int j = 1; j <= data.num_rg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "RG_" + j.ToString() + "contracted" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";" + "Total_Res_Contracted" + ";" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_rg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "RG_" + j.ToString() + "contracted" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";" + "Total" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
#endregion resources_capacity_contracts_over_time
        }

        /// <summary>
        /// Writes the home care choice ratio per patient type and entry period, then the
        /// institutions' contracted home care capacity, each for the central model and then every
        /// framework cell.
        /// </summary>
        public void CarePlans_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine(""); //empty row
            text.WriteLine("CARE PLAN DISTRIBUTION");
            text.WriteLine("");//empty row
#region care_plan_patients_from_entryperiod_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "for Patients"));

            int iter = 0;
            int iter2 = 0;


            my_array = the_opt_methodology.Central_Opt_Model.P_HomeCare_Ratio_Opt_pg_t;

            for (int j = 1; j <= data.num_pg; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "PG_" + j.ToString() + "_homecare_plan_ratio" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].P_HomeCare_Ratio_Opt_pg_t;

                        for (int j = 1; j <= data.num_pg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "PG_" + j.ToString() + "_homecare_plan_ratio" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_pg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "PG_" + j.ToString() + "_homecare_plan_ratio" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
#endregion care_plan_patients_from_entryperiod_over_time
            text.WriteLine(""); //empty row
#region care_plan_for_institutions_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "for Institutions"));

            iter = 0;
            iter2 = 0;
			

            my_array = the_opt_methodology.Central_Opt_Model.Contracted_HomeCare_Capacity_ig_t;

            for (int j = 1; j <= data.num_ig; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_" + j.ToString() + "_homecare_cap" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            line = iter.ToString() + ";" + iter2.ToString() + ";Total_IG_homecare_cap" + ";" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);


            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].Contracted_HomeCare_Capacity_ig_t;

                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_homecare_cap" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }

                        line = k.ToString() + ";" + p.ToString() + ";Total" + ";" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_homecare_cap" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = k.ToString() + ";" + p.ToString() + ";Total" + ";" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
#endregion care_plan_for_institutions_over_time
        }
#region system_level_functions_comp_level_over_time
        /// <summary>
        /// Writes the chosen competition interval index per resource group and period, for the
        /// central model and then each framework cell.
        /// </summary>
        public void Competition_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("");
            text.WriteLine("SYSTEM LEVEL FUNCTIONS:");
            text.WriteLine("COMPETITION LEVELS");
            text.WriteLine("");

            text.WriteLine(Write_Opt_Periods_Header(data, "for Resources"));

            int iter = 0;
            int iter2 = 0;
			

            my_array = the_opt_methodology.Central_Opt_Model.R_Comp_Level_Opt_rg_t;

            for (int j = 1; j <= data.num_rg; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "RG_" + j.ToString() + "_comp_level" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].R_Comp_Level_Opt_rg_t;

                        for (int j = 1; j <= data.num_rg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "RG_" + j.ToString() + "_comp_level" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_rg; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "RG_" + j.ToString() + "_comp_level" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
        }
#endregion system_level_functions_comp_level_over_time
        /// <summary>
        /// Writes the chosen efficiency interval index per institution group and period, in the
        /// same central-then-framework order.
        /// </summary>
        public void Efficiency_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("");//empty row
            text.WriteLine("EFFICIENCY LEVELS");
            text.WriteLine("");//empty row
#region efficiency_level_over_time
            text.WriteLine(Write_Opt_Periods_Header(data, "for Institutions"));

            int iter = 0;
            int iter2 = 0;
			

            my_array = the_opt_methodology.Central_Opt_Model.I_Efficiency_Level_Opt_ig_t;

            for (int j = 1; j <= data.num_ig; j++)
            {
                line = iter.ToString() + ";" + iter2.ToString() + ";" + "IG_" + j.ToString() + "_eff_level" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            for (int k = 1; k <= curr_iteration; k++)
            {
                for (int p = 1; p <= data.num_m; p++)
                {
                    if (the_opt_methodology.Opt_Framework_Array[k - 1, p - 1] != null)
                    {
                        my_array = the_opt_methodology.Opt_Framework_Array[k - 1, p - 1].I_Efficiency_Level_Opt_ig_t;

                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_eff_level" + ";" + Write_Array_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int j = 1; j <= data.num_ig; j++)
                        {
                            line = k.ToString() + ";" + p.ToString() + ";" + "IG_" + j.ToString() + "_eff_level" + ";" + Write_Blanks_Through_Time(data, j - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
#endregion efficiency_level_over_time
        }

        /// <summary>
        /// Creates one CSV report per call and runs all five reporters into it in a fixed order.
        /// The file name carries the problem ID, iteration, phase, the current date in yyyy-MM-dd
        /// form and hour.minute without zero padding, so two calls in the same minute produce the
        /// same name.
        /// </summary>
        public void Optimization_Reporter(DATA data, int curr_iteration, int curr_phase)
        {
            filepath = "Docs/Outputs/Optimization_Report_P" + data.problem_ID.ToString() + "_at_k_" + curr_iteration.ToString()
                + "_m" + curr_phase.ToString() + "_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.Hour.ToString() + "." + DateTime.Now.Minute.ToString() + ".csv";
            // StreamWriter creates the file or overwrites it, and the Docs/Outputs folder must
            // already exist.
            text = new System.IO.StreamWriter(filepath);

            text.WriteLine("OPTIMIZATION ALGORITHM");
            text.WriteLine(" ");

            my_array = new double[2, 1000];
            my_array2 = new double[2, 1000];

            Utilities_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            Contracts_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            CarePlans_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            Competition_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            Efficiency_Reporter(data, curr_iteration, curr_phase, text, line, my_array);

            // Closing flushes the writer. If a reporter throws first, this line is not reached and
            // the file stays open.
            text.Close();
        }

        /// <summary>
        /// Rounds to 8 decimal places. Math.Round with no mode rounds midpoints to the nearest even
        /// digit.
        /// </summary>
        public double ro(double number)
        {
            return Math.Round(number, 8);
        }

    }
}
