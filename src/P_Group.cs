using System;
using System.Collections.Generic;

namespace EvdeBakim
{
    class P_Group
    {
        // The defining characteristics
        public int PG_Type;     // Type = Geographic location
        public int Entry_Period;// Entry Period
        /// <summary>
        /// This is the instant size of the group, and the optimization model works with it as a
        /// continuous amount. It does not count individual Patient objects.
        /// </summary>
        public double PG_Size;  // The INSTANT size of the corresponding patient group

        // Its links with others
        public List<CPA_Group> Alt_CP_List;     // The list of CPAs it has, among which the patient can choose one

        // Its memory: the places it is at
        public OPT_MODEL the_system;            // The simulated system

        // Agent ID
        public string PatGroup_ID;              // Its distinctive ID name 

        public P_Group(int type, OPT_MODEL the_sys, int time, double size)
        {
            PG_Type = type;
            Entry_Period = time;
            PG_Size = size;
            the_system = the_sys;
            Alt_CP_List = new List<CPA_Group>();
            // The ID has no sequence number, so two groups with the same type and entry period get
            // the same ID.
            PatGroup_ID = "p" + PG_Type + ".t" + Entry_Period;
        }
    }
}
