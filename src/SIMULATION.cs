/*
 * Runs a period-by-period agent simulation in which entering patients are matched to care plan
 * alternatives and capacity groupings then hire or fire capacity. The main constructor first sets
 * up agents, contracts and first-period levels on Sim_Model, then loops over periods. Each period
 * shuffles the patients and gives each one the first acceptable alternative, then shuffles the
 * previous-period capacity groupings and sets and executes their hiring or firing. It then records
 * statistics and prepares the next period. The second constructor performs only the setup, through
 * the FOR_OPT variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeBakim;
using ILOG.Concert;
using ILOG.CPLEX;

namespace EvdeBakim
{
    class SIMULATION
    {
        /// <summary>
        /// Holds all agents and simulation state; every step goes through it, and some of its
        /// methods receive it back as an argument.
        /// </summary>
        public SIMSYSTEM Sim_Model;
        /// <summary>
        /// Rounds to 8 decimals so that capacity differences compared against data.epsilon are not
        /// skewed by floating-point residue.
        /// </summary>
        public double ro(double number)
        {
            return Math.Round(number, 8);
        }
        /// <summary>
        /// Runs the whole replication inside the constructor: agents and capacity groupings are
        /// created before contracts, and first-period levels are set before the period loop starts.
        /// </summary>
        public SIMULATION(int problem_ID, DATA data, Random random_number, int replication, int max_replications)
        {
            // Stays null and is passed unchanged to contract setup, firing and hiring.
            string Contract_Type = null;
            Sim_Model = new SIMSYSTEM(data, replication);
            Sim_Model.Create_Institution_Agents_and_CapGroupings(data);
            Sim_Model.Create_Resource_Agents(data);
            Sim_Model.Initialize_Resource_Capacity_Contracts_OnebyOne(
                data, Sim_Model, Contract_Type, random_number);
            Sim_Model.Initialize_Efficiency_Gains_Levels_for_First_Period(data);
            Sim_Model.Initialize_Competition_Levels_for_First_Period(data);
            Sim_Model.Record_Capacity_Levels_for_First_Period(data);
            // Periods are 1-based, running to data.num_t_sim inclusive; prev_t = period - 1 below
            // serves as the time index of the grouping arrays.
            for (int period = 1; period <= data.num_t_sim; period++)            
            {
                Console.WriteLine("========================================================");
                Console.WriteLine("REP: "+replication.ToString()+", PERIOD: " + period.ToString() + " Simulation in progress");

                Sim_Model.Create_Entering_Pat_Agents_CPAs_CRs_t(data, period);
                
                // Randomizes the order in which patients compete for capacity in this period,
                // using the shared random source.
                List<Patient> Shuffled_Entering_Patients = Sim_Model.Shuffle_Entering_Patients(
                    random_number, Sim_Model.Entering_Patients);
                // Counts patients still unplaced; it feeds Decide_Imposed_Selection and drops only
                // when a patient accepts a plan.
                int rem_p = Shuffled_Entering_Patients.Count();
                
                int decision = 0;

                Console.WriteLine("                       Selection & Allocation in progress");
                foreach (Patient pat in Shuffled_Entering_Patients)
                {
                    
                    // Recomputed per patient because each accepted plan updates efficiency levels,
                    // which can change the next decision.
                    Sim_Model.Calculate_Current_Efficiency_Gains_Levels(data, period);                    
                    decision = Sim_Model.Decide_Imposed_Selection(data, rem_p, period);
                    CarePlanAlt[] Ordered_CP_list = Sim_Model.Determine_Ordered_CPAs_List(
                        pat, period, data, random_number);
                    int flag = 0;
                    // Alternatives are tried in ranked order and the first with flag 3 is
                    // accepted. If none returns 3, the patient gets no plan and rem_p stays
                    // unchanged.
                    for (int i = 0; i < Ordered_CP_list.Count(); i++)
                    {
                        CarePlanAlt cp = Ordered_CP_list[i];
                        flag = Sim_Model.Check_Imposition_and_Feasibility_of_CPA(
                            cp, data, period, random_number, decision);
                        
                        if (flag == 3)
                        {
                            Sim_Model.Care_Plan_Selection_and_Update_Efficiency_Levels(cp, data, period);
                            Sim_Model.Capacity_Allocation_for_Real_and_Hiring_Firing(
                                cp, data, period, random_number);
                            rem_p--;

                            // When a lower-ranked alternative was accepted, hiring is still
                            // created for the top-ranked one, Ordered_CP_list[0].
                            if (cp != Ordered_CP_list[0])
                                Sim_Model.Create_Hiring_for_Very_First_CPA(
                                    Ordered_CP_list[0], data, period, random_number);
                            break;
                        }
                    }
                }

                Console.WriteLine("                       Hiring & Firing in progress");
                // Gathers, for each institution, every (c, rg) grouping at time prev_t with last
                // index 0, giving Ins_List.Count × num_c × num_rg entries.
                List<CapGrouping> CapGroup_t = new List<CapGrouping>();                
                int prev_t = period - 1;
                foreach (Institution in_k in Sim_Model.Ins_List)
                {
                    for(int i=0;i< data.num_c; i++)
                        for (int j = 0; j < data.num_rg; j++)
                        {
                            CapGrouping CG_icj = in_k.CapGrouping_array_t_c_rg_cg[prev_t, i, j, 0];
                            CapGroup_t.Add(CG_icj);                            
                        }                    
                }

                List<CapGrouping> ShuffledCG_t = new List<CapGrouping>();
                // Random order means groupings have their hiring and firing set and executed in a
                // different sequence each period.
                ShuffledCG_t = Sim_Model.Shuffle_CapGrouping_List(
                    random_number, CapGroup_t, ShuffledCG_t);
                foreach (CapGrouping CG in ShuffledCG_t)
                {
                    double Utilized_CapX = ro(CG._Utilized_Cap);
                    double Total_CapX = ro(CG._Total_Cap);
                    // Groupings with total capacity at or below epsilon skip adjustment, but their
                    // existing Hiring and Firing still reach execution below.
                    if (Total_CapX > data.epsilon)
                    {
                        // Fully utilized case: less than epsilon of capacity is free.
                        if ((Total_CapX - Utilized_CapX) < data.epsilon)
                        {
                            double H_minus_F = ro(CG.Hiring - CG.Firing);
                            double Reduced_H_minus_F = H_minus_F;
                            // Subtracts the previous period's net change. Index prev_t - 1 =
                            // period - 2 is valid because period > std_LT_rg ≥ 2 means period ≥ 3.
                            // The 1-based CPA_Type and CG_Type become 0-based indices. Example:
                            // net 5 now and 3 before gives a reduced value of 2.
                            if (data.std_LT_rg >= 2 && period > data.std_LT_rg)
                            {
                                CapGrouping prev_CG =
                                    CG.the_ins.CapGrouping_array_t_c_rg_cg[
                                        prev_t - 1, CG.CPA_Type - 1, CG.CG_Type - 1, 0];
                                double Prev_H_minus_F = ro(prev_CG.Hiring - prev_CG.Firing);
                                Reduced_H_minus_F = ro(H_minus_F - Prev_H_minus_F);
                            }
                            if (Reduced_H_minus_F > data.epsilon)
                            {
                                CG.Hiring = Reduced_H_minus_F;
                                CG.Firing = 0;
                                // Hiring is raised to at least a buffer share of used capacity;
                                // for example, utilized 40 with ratio 0.1 means hiring of at least
                                // 4.
                                double Temp_Hiring = ro(Utilized_CapX * data.std_buffer_ratio);
                                if (CG.Hiring < Temp_Hiring) CG.Hiring = Temp_Hiring;
                            }
                            if (Reduced_H_minus_F < (-1) * data.epsilon)
                            {
                                CG.Hiring = 0;
                                CG.Firing = (-1) * Reduced_H_minus_F;
                                // Firing is capped first by total capacity, then by the imposed
                                // firing limit.
                                if (CG.Firing > CG._Total_Cap) CG.Firing = CG._Total_Cap;
                                double imposedFiring = Sim_Model.Decide_Imposed_Firing(data, CG);
                                if (CG.Firing > imposedFiring) CG.Firing = imposedFiring;
                            }
                            // A net change within ±epsilon cancels both hiring and firing.
                            if (Reduced_H_minus_F > (-1) * data.epsilon && Reduced_H_minus_F < data.epsilon)
                            {
                                CG.Hiring = 0;
                                CG.Firing = 0;
                            }
                        }
                        else
                        {
                            // Under-utilized case: Firing starts as the unused capacity, so the
                            // net change nets hiring against it. Example: total 50, utilized 42,
                            // hiring 3 gives firing 8 and net −5, so 5 is fired when no
                            // earlier-period adjustment applies.
                            CG.Firing = Total_CapX - Utilized_CapX;

                            double H_minus_F = ro(CG.Hiring - CG.Firing);
                            double Reduced_H_minus_F = H_minus_F;


                            if (data.std_LT_rg >= 2 && period > data.std_LT_rg)
                            {
                                CapGrouping prev_CG =
                                    CG.the_ins.CapGrouping_array_t_c_rg_cg[
                                        prev_t - 1, CG.CPA_Type - 1, CG.CG_Type - 1, 0];
                                double Prev_H_minus_F = ro(prev_CG.Hiring - prev_CG.Firing);
                                Reduced_H_minus_F = H_minus_F - Prev_H_minus_F;
                            }
                            // Unlike the fully utilized case, no buffer floor is applied to hiring
                            // here.
                            if (Reduced_H_minus_F > data.epsilon)
                            {
                                CG.Firing = 0;
                                CG.Hiring = Reduced_H_minus_F;                                
                            }
                            if (Reduced_H_minus_F < (-1) * data.epsilon)
                            {
                                CG.Hiring = 0;
                                CG.Firing = (-1) * Reduced_H_minus_F;
                                if (CG.Firing > CG._Total_Cap) CG.Firing = CG._Total_Cap;
                                double imposedFiring = Sim_Model.Decide_Imposed_Firing(data, CG);
                                if (CG.Firing > imposedFiring) CG.Firing = imposedFiring;
                            }
                            if (Reduced_H_minus_F > (-1) * data.epsilon && Reduced_H_minus_F < data.epsilon)
                            {
                                CG.Hiring = 0;
                                CG.Firing = 0;
                            }                            
                        }                        
                    }

                    // The final values are taken after adjustment; firing is executed before
                    // hiring.
                    double Firing_Cap = CG.Firing;
                    double Hiring_Cap = CG.Hiring;

                    if (Firing_Cap > data.epsilon)
                    { 
                        CG.FIRE_CAPACITY(data, Sim_Model, random_number, Firing_Cap, Contract_Type);
                    }
                    // Hiring is allowed only while period − 1 + std_LT_rg < num_t_sim. With
                    // num_t_sim 12 and std_LT_rg 3, period 9 hires (11 < 12) but period 10 does
                    // not (12).
                    if (Hiring_Cap > data.epsilon &&
                        period-1+data.std_LT_rg  < data.num_t_sim)
                    {
                        CG.HIRE_CAPACITY(data, Sim_Model, random_number, Hiring_Cap, Contract_Type);                        
                    }

                }
                Console.WriteLine("                       Record_Period_Statistics");
                // Statistics are recorded after hiring and firing, then contracts, ratios and
                // competition levels are set for the following period.
                Sim_Model.Sim_Report.Record_Simulation_Statistics(data, period);
                Sim_Model.Determine_Resource_Contracts_Calculate_Ratios_and_Resource_Competition_Levels_for_Next_Period(
                    data, period);
            }
            Console.WriteLine("\n\n\n\n\n");
            Console.WriteLine("                    Simulation_Reporter" );
            // Runs once, after all periods, for this replication.
            Sim_Model.Sim_Report.Simulation_Reporter(data, replication);
            
        }
        /// <summary>
        /// Setup only, via the FOR_OPT variants: there is no period loop and no report, and
        /// SIMSYSTEM is built without a replication number.
        /// </summary>
        public SIMULATION(int problem_ID, DATA data, Random random_number)
        {
            string Contract_Type = null;

            Sim_Model = new SIMSYSTEM(data);
            Sim_Model.FOR_OPT_Create_Institution_Agents_and_CapGroupings(data);
            Sim_Model.FOR_OPT_Create_Resource_Agents(data);
            Sim_Model.FOR_OPT_Initialize_Resource_Capacity_Contracts_OnebyOne(
                data, Sim_Model, Contract_Type, random_number);
        }
    }
}
