namespace EvdeBakim
{
	using System;
	using ILOG.Concert;
	using ILOG.CPLEX;

	partial class CA_Group
	{
		public INumVar x_var;
		public ILinearNumExpr x_expr;
		public double x_value;

		public CA_Group(CG_Group capgrouping, CR_Group CapReq, double capacity, int time, Cplex Cplex_Model)
		{
			capgrouping.CA_list.Add(this);

            // The variable is an integer from zero up; the name carries the framework institution
            // and resource types, care plan alternative, level, grouping type and period, so
            // duplicate names can arise when two groups share them.
            x_var = Cplex_Model.IntVar(0.0, Double.MaxValue, "Cap_Group" + capgrouping.Framework_Ins.IG_Type.ToString() + "." + capgrouping.Framework_Res.RG_Type.ToString() + "." + capgrouping.CarePlanAlt_Type.ToString() + "." + capgrouping.CapGrouping_Level.ToString() + "." + capgrouping.CapGrouping_Type.ToString() + "." + capgrouping.Period.ToString() + "_CapWay" + "_X" + capacity.ToString());
			Cplex_Model.Add(x_var);
		}
	}
}
