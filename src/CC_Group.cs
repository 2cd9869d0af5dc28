namespace EvdeBakim
{
	using System;
	using ILOG.Concert;
	using ILOG.CPLEX;

	partial class CC_Group
	{
		public INumVar v_var;
		public INumVar w_var;
		public INumVar h_var;
		public INumVar f_var;

		public double v_value;
		public double w_value;
		public double h_value;
		public double f_value;

		/// <summary>
		/// The group registers itself on the institution's contract list before its variables
		/// exist, so the list is never missing a group that was constructed.
		/// </summary>
		public CC_Group(I_Group ins, R_Group res, int CPA_Type, CG_Group CG_level, int time, double capacity, DATA data, Cplex Cplex_Model)
		{
			ins.CC_List.Add(this);
            v_var = Cplex_Model.IntVar(0.0, Double.MaxValue, "Contr_Group" + ins.IG_Type.ToString() + "." + res.RG_Type.ToString() + "." + CPA_Type.ToString() + "." + CG_level.CapGrouping_Level.ToString() + "." + CG_level.CapGrouping_Type.ToString() + "." + time.ToString() + "_ContrWay" + "_V");
            w_var = Cplex_Model.IntVar(0.0, Double.MaxValue, "Contr_Group" + ins.IG_Type.ToString() + "." + res.RG_Type.ToString() + "." + CPA_Type.ToString() + "." + CG_level.CapGrouping_Level.ToString() + "." + CG_level.CapGrouping_Type.ToString() + "." + time.ToString() + "_ContrWay" + "_W");
			Cplex_Model.Add(v_var);
			Cplex_Model.Add(w_var);

			the_instant_group = CG_level;
			the_resgroup = res;
			the_inst = ins;

			Period = time;

			this.CPA_Type = CPA_Type;
			GroupCapacity = capacity;

			// Hire (h) and fire (f) variables exist only when the period leaves room for the
			// resource lead time before the horizon ends; past that point h_var and f_var stay
			// null and must not be read.
			if(Period <= data.num_t_opt- the_resgroup.Lead_Time)
            {
                h_var = Cplex_Model.IntVar(0.0, Double.MaxValue, "Contr_Group" + ins.IG_Type.ToString() + "." + res.RG_Type.ToString() + "." + CPA_Type.ToString() + "." + CG_level.CapGrouping_Level.ToString() + "." + CG_level.CapGrouping_Type.ToString() + "." + time.ToString() + "_ContrWay" + "_H");
                f_var = Cplex_Model.IntVar(0.0, Double.MaxValue, "Contr_Group" + ins.IG_Type.ToString() + "." + res.RG_Type.ToString() + "." + CPA_Type.ToString() + "." + CG_level.CapGrouping_Level.ToString() + "." + CG_level.CapGrouping_Type.ToString() + "." + time.ToString() + "_ContrWay" + "_F");
                Cplex_Model.Add(h_var);
                Cplex_Model.Add(f_var);
            }

		}
	}
}
