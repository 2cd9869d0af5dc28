using System;
using System.Collections.Generic;
using ILOG.Concert;
using ILOG.CPLEX;

namespace EvdeBakim
{
    /// <summary>
    /// Holds one institution type's per-period fixed-cost variables and the lists of groups that
    /// link back to it.
    /// </summary>
    class I_Group //there is a one-to-one relationship between institution types and I_Group instances
    {
        public int IG_Type; //Institution Type
        public OPT_MODEL the_system; //Pointer to the optimization model
        public List<CC_Group> CC_List;//Capacity Commitment groups associated with this institution group        
        public List<CPA_Group> Offered_CP_List; //List of care plan alternatives that are offerable by this institution group (for limited general case)        
        public List<CG_Group> CapGrouping_list; //List of capacity groupings associated with this institution group, Pointer included for more efficient retrieval
        public string InsGroupID; //name of institution group object to be used in output file

        public INumVar[,] m_var; //INumVar pointers corresponding to the value of the binary part of the fixed cost for an institution group, index t is for time and e is for the transition index
        public string[,] m_name; //name of each INumVar for result outputs
        public double[,] m_value; //value of each INumVar
        public INumVar[,] n_var; //INumVar pointers corresponding to the value of the variable part of the fixed cost for an institution group, index t is for time and e is for the transition index
        public string[,] n_name; //name of each INumVar for result outputs
        public double[,] n_value; //value of each INumVar

        /// <summary>
        /// The variables are created and registered in a fixed order: all m, then all n, each
        /// walking periods outer and transition index inner. Anything that reads the shared vars
        /// array by position depends on that order.
        /// </summary>
        public I_Group(int type, OPT_MODEL the_sys, DATA data, Cplex Cplex_Model)
        {
            //constructor, assigns reference pointers and values
            IG_Type = type;
            // Used as a prefix in other groups' output IDs, so it must be set before any of those
            // groups are built.
            InsGroupID = "i" + IG_Type.ToString();
            the_system = the_sys;
            // These lists start empty and are filled only by the constructors of CG_Group,
            // CC_Group and CPA_Group. Create this object before any group that refers to it.
            CapGrouping_list = new List<CG_Group>();
            CC_List = new List<CC_Group>();
            Offered_CP_List = new List<CPA_Group>();
            
            //initialize binary decision variables
            m_var = new INumVar[data.num_t_opt, data.num_eff];
            m_name = new string[data.num_t_opt, data.num_eff];
            m_value = new double[data.num_t_opt, data.num_eff];
            for (int i = 0; i < data.num_t_opt; i++)
                for (int e = 0; e < data.num_eff; e++)
                {
                    // Period and transition indices are written one-based. For example, i=0, e=2
                    // with type 4 gives "m(t1,i4,j3)".
                    m_name[i, e] = "m(t" + (i + 1).ToString() + ",i" + IG_Type.ToString() + ",j" + (e + 1).ToString() + ")";
                    m_var[i, e] = Cplex_Model.BoolVar(m_name[i, e]); //binary variables
                    // When no methodology object is attached, the variables still exist in the
                    // Cplex model but are left out of the shared array. vars must have room for
                    // every variable, and vars_iter always points at the next free slot.
                    if (the_system.the_opt_methodology != null) { //put pointer to this variable in the variable array in the optimization object
                        the_system.the_opt_methodology.vars[the_system.the_opt_methodology.vars_iter] = m_var[i, e];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }
            //initialize nonbinary decision variables
            n_var = new INumVar[data.num_t_opt, data.num_eff];
            n_name = new string[data.num_t_opt, data.num_eff];
            n_value = new double[data.num_t_opt, data.num_eff];
            for (int i = 0; i < data.num_t_opt; i++)
                for (int e = 0; e < data.num_eff; e++)
                {
                    n_name[i, e] = "n(t" + (i + 1).ToString() + ",i" + IG_Type.ToString() + ",j" + (e + 1).ToString() + ")";
                    // A continuous variable with only a lower bound of zero.
                    n_var[i, e] = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, n_name[i, e]); //floats
                    if (the_system.the_opt_methodology != null) { //put pointer to this variable in the variable array in the optimization object
                        the_system.the_opt_methodology.vars[the_system.the_opt_methodology.vars_iter] = n_var[i, e];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }
        }
    }
}
