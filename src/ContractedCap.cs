using System.Collections.Generic;

namespace EvdeBakim
{
    class ContractedCap
    {
        // The defining characteristics
        public Institution the_ins;                 // The hosting institution
        public Resource the_res;                    // The capcity holding resource
        public int Period;                          // Period of availability
        public CapGrouping the_instant_group;       // To which group (also period-at this level-level-type) (type,level,ins,period)  it belongs

        public int CPA_Type;                        // To which CPA this capacity is tailored for
        public double Capacity;                     // Capacity as ContractedCap, which is an important concept for the model
    
        // Some IDs
        public string cc_ID;                        // ID

        // Links with others, for building chain structure
        public ContractedCap Next_Periods_CC;       // The next counterpart
        public ContractedCap Former_Periods_CC;     // The previour counterpart

        //*********************************************
        public void Change_Capacity_and_Make_Arrangements(double capacity_change, DATA data, SIMSYSTEM Sim_Model, string message)
        {
            // Three totals change together: this record, its group's _Total_Cap, and the
            // resource's contracted amount for Period. Skipping any one leaves them out of step.
            Capacity = Sim_Model.ro(Capacity + capacity_change);

            the_instant_group._Total_Cap = Sim_Model.ro(the_instant_group._Total_Cap + capacity_change);

            // Period is 1-based, so period 1 updates index 0.
            the_res.Contracted_Res_Capacity_t[Period - 1] = Sim_Model.ro(the_res.Contracted_Res_Capacity_t[Period - 1] + capacity_change);
        }

        //*********************************************
        public void Remove_and_Dispose()
        {
            // This unlinks the record from all three owning lists. Its capacity totals are left
            // untouched, so callers bring Capacity to zero first.
            the_ins.CC_List.Remove(this);
            the_instant_group.CC_List.Remove(this);
            the_res.CC_List.Remove(this);
        }

        //*********************************************

        public ContractedCap(Institution ins, Resource res, CapGrouping instantgroup, int time)
        {
            the_ins = ins;
            the_res = res;
            Period = time;
            the_instant_group = instantgroup;
            // A call with all nulls builds a bare placeholder that is registered nowhere. It gets
            // no ID and no CPA type, and takes no part in the totals.
            if (instantgroup != null)
                CPA_Type = instantgroup.CPA_Type;
            if (ins != null)
                cc_ID = ins.Agent_ID + "-" + res.Agent_ID + ".c" + CPA_Type + ".t" + time;
            //Not needed to set capacities as we use 'Change_Capacity_and_Make_Arrangements' functions when necessary.
            if (ins != null)
            {
                the_ins.CC_List.Add(this);
                // instantgroup and res must be non-null whenever ins is. Otherwise these calls
                // throw.
                the_instant_group.CC_List.Add(this);
                the_res.CC_List.Add(this);
            }
        }
    }
}
