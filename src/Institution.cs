using System.Collections.Generic;

namespace EvdeBakim
{
    class Institution
    {
        // The most important characteristics
        public string Agent_ID;                                 // Its distinctive ID name
        public int IG_Type;                                     // The care plan type of the Instutition = The type of institution

        // Its links with others
        public List<ContractedCap> CC_List;                     // The list of contracted capacity plans that it has
        public List<CarePlanAlt> Offered_CP_List;               // The list of alternative care pland it offers
        public List<CapGrouping> CapGrouping_list;              // The aggregated group list of institution's capacities
        
        // Its memory: the places it is at
        public SIMSYSTEM the_system;                            // The simulated system
        /// <summary>
        /// Indexed as [period-1, CPA type-1, resource group type-1, slot]. The last dimension has
        /// size 2, and capacity code uses slot 0.
        /// </summary>
        public CapGrouping[, ,,] CapGrouping_array_t_c_rg_cg;   // To reach capacity groups easier: created for each period-type-type-level group

        public Institution(int ID, int type, int num_period, SIMSYSTEM the_sys, DATA data)
        {
            Agent_ID = "i" + type + "." + ID;
            IG_Type = type;
            // These lists start empty and are filled by the constructors of ContractedCap,
            // CarePlanAlt and CapGrouping, which register themselves here.
            CC_List = new List<ContractedCap>();
            Offered_CP_List = new List<CarePlanAlt>();
            CapGrouping_list = new List<CapGrouping>();
            the_system = the_sys;
            // The array is only allocated here. Its entries stay null until something stores a
            // group in them, and lookups on a missing group throw. Level 1 is keyed by resource
            // group and level 2 by patient group, so the third index spans the larger count.
            CapGrouping_array_t_c_rg_cg = new CapGrouping[data.num_t_sim, data.num_c, System.Math.Max(data.num_rg, data.num_pg), 2];
        }
    }
}
