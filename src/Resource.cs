using System.Collections.Generic;

namespace EvdeBakim
{
    class Resource
    {
        // The defining characteristics
        public string Agent_ID;                                 // Its distinctive ID name
        public int RG_Type;                                     // The resource group type
        /// <summary>
        /// Every period starts with the same capacity cap. Indexed by period-1, with length equal
        /// to the horizon.
        /// </summary>
        public double[] Available_Timely_Res_Capacity_t;        // Its available timely capacities to work at the institutions, time based
        public int Lead_Time;                                   // Resource group lead time
        
        // Its links with others
        public SIMSYSTEM the_system;                            // The simulated system
        public List<ContractedCap> CC_List;                     // The list of contracted capacity plans that it has

        /// <summary>
        /// Starts at zero for every period and is kept in step by
        /// ContractedCap.Change_Capacity_and_Make_Arrangements. Available minus contracted is the
        /// free capacity.
        /// </summary>
        public double[] Contracted_Res_Capacity_t;              // Its already contracted timely capacity, time based

        public Resource(int ID, int type, double cap, int LT, int horizon, SIMSYSTEM the_sys)
        {
            Agent_ID = "r" + type + "." + ID;
            RG_Type = type;
            Available_Timely_Res_Capacity_t = new double[horizon];
            for (int i = 0; i < horizon; i++)
                Available_Timely_Res_Capacity_t[i] = cap;
            Lead_Time = LT;
            the_system = the_sys;
            CC_List = new List<ContractedCap>();
            Contracted_Res_Capacity_t = new double[horizon];
        }
    }
}
