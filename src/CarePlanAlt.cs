using System.Linq;

namespace EvdeBakim
{
    class CarePlanAlt
    {
        // The defining characteristics
        public int Offered_Period;      // enter period of the patient
        public int CPA_Type;            // The type

        // Main elements
        public Institution the_ins;     // The offering institution
        public Patient the_pat;         // The patient it is offered to

        //Selection
        public bool Selection;          // It is either selected or not

        // Outcomes from system operation
        public CapReq the_cr;           // Its associated capacity request

        //Utilities
        public double Temp_Utility_Gain;
        public double Unconstrained_Utility_Gain;
        public double Realized_Utility_Gain;

        // For accounting purposes
        public string cpa_ID;           // Its distinctive ID name


        public CarePlanAlt(Institution ins, Patient new_pat, int type, int offer_time)
        {
            the_ins = ins;
            the_pat = new_pat;
            CPA_Type = type;
            Offered_Period = offer_time;
            Selection = false;
            // Either side may be null. A non-null side gets this plan added to its list.
            if (new_pat != null)
                new_pat.Alt_CP_List.Add(this);
            if (ins != null)
            ins.Offered_CP_List.Add(this);
            // cpa_ID is set only when a patient exists, and it then reads ins.Agent_ID, so a
            // patient with a null institution throws here.
            if (new_pat != null)
            cpa_ID = new_pat.Agent_ID + "/" + ins.Agent_ID + ".c" + CPA_Type;
        }
    }
}
