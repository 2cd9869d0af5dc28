/*
 * Groups an institution's contracted capacities for one CPA type, resource type, level and period,
 * and raises or lowers them when the group holds too much or too little. FIRE_CAPACITY and
 * HIRE_CAPACITY both work on the group lying lead-time periods ahead in the institution's
 * four-index array. Both pick candidates in an order shuffled through SIMSYSTEM. Both change
 * amounts only through ContractedCap.Change_Capacity_and_Make_Arrangements, which moves the
 * contract's capacity, the group's _Total_Cap and the resource's per-period contracted amount
 * together. Firing shrinks or deletes a resource's contracts from that period to the end of the
 * horizon. Hiring first tops up existing contracts with their resources' free capacity, then opens
 * new per-period contract chains on other free resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeBakim
{
    /// <summary>
    /// The constructor adds the group to its institution's CapGrouping_list but does not store it
    /// in CapGrouping_array_t_c_rg_cg, so the array lookups below depend on that array having been
    /// filled.
    /// </summary>
    class CapGrouping
    {
        // The defining characteristics
        public int CPA_Type;
        public int CG_Level;
        public int CG_Type;
        public int Period;
        /// <summary>
        /// HIRE_CAPACITY sets this to 0 when nothing at all could be hired, and lowers it by the
        /// unmet remainder when only part could be hired; otherwise that method leaves it
        /// unchanged.
        /// </summary>
        public double Hiring;
        /// <summary>
        /// Only the constructor sets this; FIRE_CAPACITY does not change it.
        /// </summary>
        public double Firing;
        public double initial_h_f;
        public double after_buffer_h_f;
        public double corrected_h_f;

        // To build a chain of groups from one period to another (for the same CPA type, level, institution I.
        public CapGrouping _Next_Periods_CG;        // To access in next period and same level and institution
        public CapGrouping _Former_Periods_CG;      // To access in former period
        

        /// <summary>
        /// Both capacity methods read this institution's CapGrouping_array_t_c_rg_cg and
        /// CapGrouping_list, so it must be set before they run.
        /// </summary>
        public Institution the_ins;                 // The main institution it belongs


        // Linking to other components
        public List<ContractedCap> CC_List;         // The plans that make/used in this group
        public List<CapReq> CR_List;                // The requests from the CPA(s) this group is serving
        public List<CapAlloc> CA_list;              // The allocations come from the CRs
        public List<Transfer> in_transfers_list;    // The transfers it receives in
        public List<Transfer> out_transfers_list;   // The transfers it sends out

        //  For accounting
        public string _cg_ID;                       // ID name of the object

        // For operation
        public double _Total_Cap;                   // Total resource capacity contracted
        public double _Utilized_Cap;                // Utilized approved CPA capacity its associated CPA
        public double Preliminary_Unit_Patient_Utility;
        public double _Utility_Value_for_Pat;
        public double _Utility_Value_for_Ins;

        // functions
        //=====================================================================================================
        public void FIRE_CAPACITY(DATA data, SIMSYSTEM Sim_Model, Random random_number, double excess_qty, string message)
        {
            // Array slot, not period number: slots are period minus one, as
            // Contracted_Res_Capacity_t[Period - 1] shows. With Period 3 and std_LT_rg 2 this is
            // slot 4, which is period 5.
            int first_period = Period - 1 + data.std_LT_rg;
            int curr_period = Period;
            excess_qty = Sim_Model.ro(excess_qty);
            // Each pass rebuilds the candidates because the previous pass may have deleted
            // contracts; when none are left the method returns with the remainder still in place.
            while (excess_qty > data.epsilon)
            {
                List<ContractedCap> plausible_CCs = new List<ContractedCap>();      //temporary variable
                // Level index 0 together with CG_Type as the resource index selects the group at
                // first_period.
                foreach (ContractedCap cap in the_ins.CapGrouping_array_t_c_rg_cg[first_period, CPA_Type - 1, CG_Type - 1, 0].CC_List)
                {
                    if(cap.Capacity > data.epsilon)
                        plausible_CCs.Add(cap);
                }

                //If there exists no plausible cc then exit and return to calling method
                if(plausible_CCs.Count() == 0)
                    return;     //ensure to exit the main while in calling method

                List<ContractedCap> plausible_CCs_Randomly_Ordered = new List<ContractedCap>();
                plausible_CCs_Randomly_Ordered = Sim_Model.Shuffle_ContractedCap_List(random_number, plausible_CCs, plausible_CCs_Randomly_Ordered);

                foreach (ContractedCap future_cc in plausible_CCs_Randomly_Ordered)
                {

                    List<ContractedCap> future_periods_cc_list = new List<ContractedCap>();

                    // The test is strictly greater, so a contract exactly equal to the excess goes
                    // to the else branch and is deleted rather than left at zero.
                    if (future_cc.Capacity > excess_qty)
                    {
                        // Matches this resource's contracts for the same institution and CPA type
                        // from period curr_period + std_LT_rg onward, so the cut covers the whole
                        // future chain and not only the candidate.
                        future_periods_cc_list = future_cc.the_res.CC_List.FindAll(x => x.Period >= curr_period + data.std_LT_rg && x.the_ins == future_cc.the_ins && x.CPA_Type == future_cc.CPA_Type);

                        foreach (ContractedCap cap in future_periods_cc_list)
                        {
                            cap.Change_Capacity_and_Make_Arrangements(-1 * excess_qty, data, Sim_Model, message);
                        }
                        excess_qty = 0;
                        break;
                    }
                    else
                    {
                        // Read before the loop below, because future_cc itself is in the matched
                        // list and its Capacity drops to zero there.
                        double removed_qty = Sim_Model.ro(future_cc.Capacity);
                        future_periods_cc_list = future_cc.the_res.CC_List.FindAll(x => x.Period >= curr_period + data.std_LT_rg && x.the_ins == future_cc.the_ins && x.CPA_Type == future_cc.CPA_Type);

                        foreach (ContractedCap cap in future_periods_cc_list)
                        {
                            cap.Change_Capacity_and_Make_Arrangements(-1 * removed_qty, data, Sim_Model, message);
                        }

                        //Remove cc's
                        List<ContractedCap> cc_list_to_be_removed = new List<ContractedCap>();
                        // Same filter as above; FindAll returns a new list, so Remove_and_Dispose
                        // can remove items from the_res.CC_List while this copy is iterated.
                        cc_list_to_be_removed = future_cc.the_res.CC_List.FindAll(x => x.Period >= curr_period + data.std_LT_rg && x.the_ins == future_cc.the_ins && x.CPA_Type == future_cc.CPA_Type);
                        
                        foreach (ContractedCap cap in cc_list_to_be_removed) 
                        {
                            cap.Remove_and_Dispose();
                        }

                        excess_qty = Sim_Model.ro(excess_qty - removed_qty);

                    }
                }
            }
        }

        //=====================================================================================================
        //HIRE_CAPACITY

          public void HIRE_CAPACITY(DATA data,SIMSYSTEM Sim_Model,Random random_number, double shortage_qty, string message)
        {
            // Holds the starting amount for the whole call and is never updated, so the
            // end-of-pass check can tell whether anything at all was hired.
            double prev_shortage_qty = Sim_Model.ro(shortage_qty);
            shortage_qty = Sim_Model.ro(shortage_qty);


            // from_period is an array slot and to_period the matching period number: Period 3 with
            // lead time 2 gives slot 4 and period 5.
            int from_period = Period - 1 + data.std_LT_rg;
            int to_period = Period + data.std_LT_rg;


            //First hire Non-Resting capacities
            while (shortage_qty > data.epsilon)
            {
                //Get the already CCs available
                List<ContractedCap> already_CCs = new List<ContractedCap>();
                foreach (ContractedCap cap in the_ins.CapGrouping_array_t_c_rg_cg[from_period, CPA_Type - 1, CG_Type - 1, 0].CC_List)
                {
                    // A resource's free capacity is available minus contracted in that slot; only
                    // contracts whose resource has some left are candidates.
                    if (cap.the_res.Available_Timely_Res_Capacity_t[from_period] - cap.the_res.Contracted_Res_Capacity_t[from_period] > data.epsilon)
                        already_CCs.Add(cap);
                }

                List<ContractedCap> already_CCs_Randomly_Ordered = new List<ContractedCap>();
                already_CCs_Randomly_Ordered = Sim_Model.Shuffle_ContractedCap_List(random_number, already_CCs, already_CCs_Randomly_Ordered);


                foreach (ContractedCap already_cc in already_CCs_Randomly_Ordered)
                {
                    double possible_increase = Sim_Model.ro(already_cc.the_res.Available_Timely_Res_Capacity_t[from_period] - already_cc.the_res.Contracted_Res_Capacity_t[from_period]);
                    // The test is strictly less, so a resource whose free capacity equals the
                    // shortage takes the else branch and covers it completely.
                    if (possible_increase < shortage_qty)
                    {
                        // Raises this resource's contract in every slot from from_period to the
                        // end of the horizon by the same amount. This requires each of those
                        // groups to hold a contract for the resource.
                        for (int period_iter = from_period; period_iter < data.num_t_sim; ++period_iter)
                        {
                           
                            // The group is addressed by the resource's RG_Type, not by this
                            // group's CG_Type.
                            ContractedCap the_cc = already_cc.the_ins.CapGrouping_array_t_c_rg_cg[period_iter, already_cc.CPA_Type - 1, already_cc.the_res.RG_Type - 1, 0].CC_List.Find(x => x.the_res == already_cc.the_res);
                            the_cc.Change_Capacity_and_Make_Arrangements(possible_increase, data, Sim_Model, message);
                        }
                        shortage_qty = Sim_Model.ro(shortage_qty - possible_increase);
                    }
                    else
                    {

                        for (int period_iter = from_period; period_iter < data.num_t_sim; ++period_iter)
                        {
                            ContractedCap the_cc = already_cc.the_ins.CapGrouping_array_t_c_rg_cg[period_iter, already_cc.CPA_Type - 1, already_cc.the_res.RG_Type - 1, 0].CC_List.Find(x => x.the_res == already_cc.the_res);
                            the_cc.Change_Capacity_and_Make_Arrangements(shortage_qty, data, Sim_Model, message);
                        }
                        shortage_qty = 0;
                        break;
                    }



                }

                // The second stage runs only if existing contracts could not cover the shortage.
                if (shortage_qty < data.epsilon) return;
                //----------------------------------------------------------------------------------------------------------------


                //If the shortage could not be fulfilled (because no already contracted CC is left or the ones left are already
                //busy for this period then we need to create a new CC (and also possibly a new resource too)
                // First, look in the pool of resources to find such a resource, if any.
                List<Resource> already_resources = new List<Resource>();
                // Any resource of this group's type with free capacity in that slot qualifies,
                // whether or not it already has a contract here.
                foreach (Resource res in Sim_Model.Res_List.FindAll(x => x.RG_Type == CG_Type))
                {
                    if(res.Available_Timely_Res_Capacity_t[from_period] - res.Contracted_Res_Capacity_t[from_period] > data.epsilon)
                        already_resources.Add(res);
                }
                List<Resource> already_resources_Randomly_Ordered = new List<Resource>();
                already_resources_Randomly_Ordered = Sim_Model.Shuffle_Resources(random_number, already_resources, already_resources_Randomly_Ordered);


                foreach (Resource res in already_resources_Randomly_Ordered)
                {
                    double possible_increase = Sim_Model.ro(res.Available_Timely_Res_Capacity_t[from_period] - res.Contracted_Res_Capacity_t[from_period]);
                    if (possible_increase < shortage_qty)
                    {
                        Institution i = the_ins;
                        Resource r = res;
                        // Here the to_period group is reached by array slot; the else branch
                        // reaches it by a CapGrouping_list search with CG_Level 1.
                        CapGrouping cg = i.CapGrouping_array_t_c_rg_cg[from_period, CPA_Type - 1, CG_Type - 1, 0];
                        double inc = possible_increase;
                        // The constructor registers the new contract with the institution, group
                        // and resource at zero capacity; the next call gives it its amount.
                        ContractedCap new_cc = new ContractedCap(i, r, cg, to_period);
                        new_cc.Change_Capacity_and_Make_Arrangements(inc, data, Sim_Model, message);

                        ContractedCap prev_new_cc = new_cc;
                        //create contracted caps for next periods
                        for (int period_iter = to_period + 1; period_iter <= data.num_t_sim; ++period_iter)
                        {
                            // Requires a level-1 group for this institution, CPA type, resource
                            // type and period to exist in CapGrouping_list.
                            CapGrouping cg2 = Sim_Model.Ins_List.Find(x => x.Agent_ID == i.Agent_ID).CapGrouping_list.Find(x => x.Period == period_iter && x.CPA_Type == cg.CPA_Type && x.CG_Type == r.RG_Type && x.CG_Level == 1);
                            ContractedCap new_cc2 = new ContractedCap(i, r, cg2, period_iter);
                            new_cc2.Change_Capacity_and_Make_Arrangements(inc, data, Sim_Model, message);
                            prev_new_cc.Next_Periods_CC = new_cc2;
                            new_cc2.Former_Periods_CC = prev_new_cc;
                            prev_new_cc = new_cc2;
                        }

                        shortage_qty = Sim_Model.ro(shortage_qty - possible_increase);
                        if (shortage_qty < data.epsilon)
                        {
                            break;
                        }
                    }
                    else
                    {
                        Institution i = the_ins;
                        Resource r = res;
                        CapGrouping cg = Sim_Model.Ins_List.Find(x => x.Agent_ID == the_ins.Agent_ID).CapGrouping_list.Find(x => x.Period == to_period && x.CPA_Type == CPA_Type && x.CG_Type == r.RG_Type && x.CG_Level == 1);
                        // Only the remaining shortage is contracted, so this resource keeps the
                        // rest of its free capacity.
                        double inc = shortage_qty;
                        ContractedCap new_cc = new ContractedCap(i, r, cg, to_period);
                        new_cc.Change_Capacity_and_Make_Arrangements(inc, data, Sim_Model, message);

                        ContractedCap prev_new_cc = new_cc;
                        //create contracted caps for next periods
                        for (int period_iter = to_period + 1; period_iter <= data.num_t_sim; ++period_iter)
                        {
                            CapGrouping cg2 = Sim_Model.Ins_List.Find(x => x.Agent_ID == i.Agent_ID).CapGrouping_list.Find(x => x.Period == period_iter && x.CPA_Type == cg.CPA_Type && x.CG_Type == r.RG_Type && x.CG_Level == 1);
                            ContractedCap new_cc2 = new ContractedCap(i, r, cg2, period_iter);
                            new_cc2.Change_Capacity_and_Make_Arrangements(inc, data, Sim_Model, message);
                            prev_new_cc.Next_Periods_CC = new_cc2;
                            new_cc2.Former_Periods_CC = prev_new_cc;
                            prev_new_cc = new_cc2;
                        }

                        shortage_qty = 0;
                        break;
                    }
                }

                //----------------------------------------------------------------------------------------------------------------
                if (shortage_qty == prev_shortage_qty && already_CCs.Count() == 0 && already_resources.Count() == 0)
                {
                    // Reached when neither stage had any candidate on this pass and the shortage
                    // still equals the starting amount, meaning nothing was hired during the call.
                    Hiring = 0;
                    Console.WriteLine("                         - No capacity to hire for " + _cg_ID + " equal to " + shortage_qty);
                    break;
                }
                if (shortage_qty > data.epsilon && already_CCs.Count() == 0 && already_resources.Count() == 0)
                {
                    // Some capacity was hired on an earlier pass, but no candidates are left, so
                    // Hiring is reduced by what stays unmet. Example: Hiring 10 with 4 unmet
                    // becomes 6.
                    Hiring = Hiring - shortage_qty;
                    Console.WriteLine("                         - Shortage cannot be fulfilled for " + _cg_ID + " equal to " + shortage_qty);
                    break;
                }
                // Otherwise the loop repeats with freshly built candidate lists.
                if (shortage_qty < data.epsilon) return;
            }
        }

        //=====================================================================================================
        public CapGrouping(DATA data, Institution ins, int cpa, int level, int rg, int time)
        {
            the_ins = ins;
            CPA_Type = cpa;
            CG_Level = level;
            CG_Type = rg;
            Period = time;
            Hiring = 0;
            Firing = 0;
            // Without an institution, no ID is built, the group is not registered and its lists
            // stay null, so the capacity methods and the CapAlloc and Transfer constructors cannot
            // be used with it.
            if (ins != null)
            {
                // Example: level 1, institution i2.3, CPA 1, resource type 4 and time 5 give
                // g1/i2.3.c1.r4/t5.
                _cg_ID = "g" + level + "/" + ins.Agent_ID + ".c" + cpa + ".r" + rg + "/t" + time;
                // HIRE_CAPACITY finds groups through this list, so every group built with an
                // institution can be found there.
                ins.CapGrouping_list.Add(this);
                CR_List = new List<CapReq>();
                CC_List = new List<ContractedCap>();
                CA_list = new List<CapAlloc>();
                in_transfers_list = new List<Transfer>();
                out_transfers_list = new List<Transfer>();
            }
        }
    }
}
