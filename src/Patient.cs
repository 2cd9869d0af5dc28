using System;
using System.Collections.Generic;

namespace EvdeBakim
{
    class Patient
    {
        // The defining characteristics
        public int PG_Type;     // Type = Geographic location
        public int Entry_Period;// Entry Period

        // Its links with others
        public List<CarePlanAlt> Alt_CP_List;           // The list of CPAs it has, among which the patient can choose one

        //Selection
        public CarePlanAlt selected_cpa;                // The selected CPA

        // Its memory: the places it is at
        public SIMSYSTEM the_system;                    // The simulated system

        // Agent ID
        public string Agent_ID;                         // Its distinctive ID name 

        public Patient(int ID, int type, int period, SIMSYSTEM the_sys)
        {
            // The ID has the form "p{type}.{ID}.t{period}", so a patient with type 2, ID 5 and
            // period 3 becomes "p2.5.t3".
            Agent_ID = "p" + type + "." + ID + ".t" + period;
            PG_Type = type;
            Entry_Period = period;
            the_system = the_sys;
            // The list starts empty. Each CarePlanAlt built for this patient adds itself to it.
            Alt_CP_List = new List<CarePlanAlt>();
        }
    }
}
