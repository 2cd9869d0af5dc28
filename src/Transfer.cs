using System.Linq;

namespace EvdeBakim
{
    class Transfer
    {
        // The defining characteristics
        public int Period;          // The period it is raised for
        public double Capacity;     // Transfer amount

        // Main elements
        public CapGrouping the_from_cg;     // From which CapGrouping
        public CapGrouping the_to_cg;       // To which CapGrouping
        public CapAlloc the_ca;             // It belongs to a capacity allocation

        // For accounting purposes
        public string ct_ID;                // Its distinctive ID name

        public Transfer(CapGrouping from, CapGrouping to, CapAlloc ca, int time)
        {
            // The ID reads both groups' IDs, so from and to must be non-null.
            ct_ID = "ct/" + from._cg_ID + ">" + to._cg_ID;
            the_from_cg = from;
            the_to_cg = to;
            the_ca = ca;
            Period = time;
            // Each transfer is added to the sending group's out list and the receiving group's in
            // list, so both ends can find it.
            the_from_cg.out_transfers_list.Add(this);
            the_to_cg.in_transfers_list.Add(this);
        }
    }
}
