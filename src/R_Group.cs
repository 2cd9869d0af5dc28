using System.Collections.Generic;
using ILOG.Concert;
using ILOG.CPLEX;

namespace EvdeBakim
{
    /// <summary>
    /// Holds one resource type's per-period fixed-cost variables and the capacity commitments drawn
    /// on it.
    /// </summary>
    class R_Group //the resource group class object is defined by its type and an element of the capacity vector
    //there is a one to one relationship between each resource group and a specific type/capacity combination
    {
        public int RG_Type;//resource type
        public double[] RG_Timely_Capacity; //timely capacity of this resource group
        public OPT_MODEL the_system; //pointer to the optimization model
        public int Lead_Time; //Lead-time of resource group
        public List<CC_Group> CC_List; //List of Capacity Commitment groups associated with this resource group, Pointer included for more efficient retrieval
        public string ResGroup_ID; //resource group ID for output file

        public INumVar[,] z_var; //INumVar pointers corresponding to the value of the binary part of the fixed cost for a resource group, index t is for time and e is for the transition index
        public string[,] z_name; //name of each INumVar for result outputs
        public double[,] z_value; //value of each INumVar
        public INumVar[,] s_var; //INumVar pointers corresponding to the value of the variable part of the fixed cost for a resource group, index t is for time and e is for the transition index
        public string[,] s_name; //name of each INumVar for result outputs
        public double[,] s_value; //value of each INumVar

        /// <summary>
        /// Only type, lead time and the system reference are stored. The timely-capacity array is
        /// sized to the horizon but not filled here.
        /// </summary>
        public R_Group(int type, OPT_MODEL the_sys, double cap, int LT, int horizon, DATA data, Cplex Cplex_Model)
        {
            RG_Type = type;
            RG_Timely_Capacity = new double[horizon];
            Lead_Time = LT;
            the_system = the_sys;
            CC_List = new List<CC_Group>();
            ResGroup_ID = "r" + RG_Type.ToString();

            // The second index runs over num_comp, not num_eff as in I_Group. It is written as "l"
            // in the variable names.
            z_var = new INumVar[data.num_t_opt, data.num_comp];
            z_name = new string[data.num_t_opt, data.num_comp];
            z_value = new double[data.num_t_opt, data.num_comp];
            for (int i = 0; i < data.num_t_opt; i++)
                for (int e = 0; e < data.num_comp; e++)
                {
                    // Indices are one-based in names. For example, i=1, e=0 with type 2 gives
                    // "z(t2,r2,l1)".
                    z_name[i, e] = "z(t" + (i + 1).ToString() + ",r" + RG_Type.ToString() + ",l" + (e + 1).ToString() + ")";
                    z_var[i, e] = Cplex_Model.BoolVar(z_name[i, e]); //binary
                    // Variables are appended to the shared array in creation order: all z first,
                    // then all s.
                    if (the_system.the_opt_methodology != null) { //put pointer to this variable in the variable array in the optimization object
                        the_system.the_opt_methodology.vars[the_sys.the_opt_methodology.vars_iter] = z_var[i, e];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }

            s_var = new INumVar[data.num_t_opt, data.num_comp];
            s_name = new string[data.num_t_opt, data.num_comp];
            s_value = new double[data.num_t_opt, data.num_comp];
            for (int i = 0; i < data.num_t_opt; i++)
                for (int e = 0; e < data.num_comp; e++)
                {
                    s_name[i, e] = "s(t" + (i + 1).ToString() + ",r" + RG_Type.ToString() + ",l" + (e + 1).ToString() + ")";
                    s_var[i, e] = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, s_name[i, e]); //floats
                    if (the_system.the_opt_methodology != null) { //put pointer to this variable in the variable array in the optimization object
                        the_system.the_opt_methodology.vars[the_sys.the_opt_methodology.vars_iter] = s_var[i, e];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }
        }
    }
}
