namespace EvdeBakim
{
    using System.Collections.Generic;

    partial class CG_Group
    {
        public int capgrouping_ID;
        public List<CA_Group> CA_list = new List<CA_Group>();
        public List<CC_Group> CC_List = new List<CC_Group>();
        public List<CT_Group> in_transfers_list = new List<CT_Group>();
        public List<CT_Group> out_transfers_list = new List<CT_Group>();
        public I_Group Framework_Ins;
        public R_Group Framework_Res;

        /// <summary>
        /// Level 1 groups are tied to a resource group whose RG_Type equals the grouping type;
        /// level 2 groups leave Framework_Res null.
        /// </summary>
        public CG_Group(DATA data, I_Group ins, int N, int capgrouping_type, int capgrouping_level, int time)
        {

            ins.CapGrouping_list.Add(this);

            CapGrouping_Type = capgrouping_type;
            CarePlanAlt_Type = N;
            Period = time;

            Framework_Ins = ins;
            Framework_Res = null;

            CapGrouping_Level = capgrouping_level;
            // Find returns null when no resource group has this type, so Framework_Res can stay
            // null even at level 1.
            if (capgrouping_level == 1)
                Framework_Res = ins.the_system.Res_Group_List.Find(x => x.RG_Type == capgrouping_type);

        }
    }
}
