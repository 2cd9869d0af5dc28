using System.Linq;

namespace EvdeBakim
{
    class CapAlloc
    {
        // The defining characteristics
        public double Capacity;     // The capacity amount
        public int Period;          // The period it is raised for

        // Main elements
        public CapGrouping the_cg;  // CapGrouping it belongs(the handle on-> Institution, the way  <- CPA type, Resource type, Level of Aggregation)
        public CapReq the_cr;       // The capacity request it satisfies

        // Outcomes from system operation
        public Transfer the_ct;     // The capacity transfer it falls under

        // For accounting purposes
        public string ca_ID;        // Its distinctive ID name

        public CapAlloc(Transfer ct, CapGrouping group, CapReq cr, int time)
        {
            // Built from the request's ID, so cr must be non-null before anything else is
            // assigned.
            ca_ID = "ca/" + cr.crID + "/t" + time;
            the_cg = group;
            the_cr = cr;
            Period = time;
            the_ct = ct;
            // The back-link replaces any allocation that the request held before.
            the_cr.the_ca = this;
            the_cg.CA_list.Add(this);
        }
    }
}
