using System.Collections.Generic;
using System.Linq;
using ILOG.Concert;
using ILOG.CPLEX;

namespace EvdeBakim
{
    /// <summary>
    /// One object is created per combination of institution, resource, care plan and instant group
    /// at one period. The constructor registers it with all three parent lists.
    /// </summary>
    class CC_Group //capacity committment group, defined as a decision about an amount of resource capacity to be allocated to an offerable care plan alternative at time t, offering time must be on or after t
    {
        public double GroupCapacity; //actual amount of capacity of each resource group type that is demanded by the CC_Group (even though some of the capacity is not usable until its lead time has completed - this is used in resource utilization results)
        public int Period; //period of the offering
        public I_Group the_insgroup; //institution group associated with this capacity committment
        public R_Group the_resgroup; //resource group associated with this capacity committment
        public CG_Group the_instant_group; //instant group associated with this capacity committment
        public int CPA_Type; //the care plan type associated with this capacity committment
        public string CCGroup_ID; //the capacity committment group ID for output file

        public INumVar v_var; //capacity committment group variable itself, integer variable - note that at some  time-institution-care plan combinations, this may not exist, then it defaults to null INumVar
        public string v_name; //name of capacity commitment group variable
        public double v_value; //value of capacity commitment group variable
        public INumVar w_var; //capacity committment group variable itself, continous variable, always exists
        public string w_name; //w var name
        public double w_value; //w value
        public INumVar h_var; //capacity committment group variable itself, continous variable, may not exist at some time periods
        public string h_name; //h var name
        public double h_value; //h value
        public INumVar f_var; //capacity committment group variable itself, continous variable, may not exist at some time periods
        public string f_name; //f var name
        public double f_value; //f value

        /// <summary>
        /// ig, rg and capgroup must not be null, and capgroup must be a level-1 instant group,
        /// because only level 1 creates CC_List.
        /// </summary>
        public CC_Group(I_Group ig, R_Group rg, int cp_type, CG_Group capgroup, int time_index, double capacity, DATA data, Cplex Cplex_Model)
        {
            //constructor
            the_insgroup = ig;
            the_resgroup = rg;
            CPA_Type = cp_type;
            Period = time_index;
            GroupCapacity = capacity;
            the_instant_group = capgroup;
            // These back-links let the parent groups find their commitments without searching.
            // Building the same combination twice adds it twice.
            the_insgroup.CC_List.Add(this); //add this to the list of CCs of the associated institution group
            the_resgroup.CC_List.Add(this); //add this to the list of CCs of the associated resource group
            the_instant_group.CC_List.Add(this); //add this to the list of CCs of the associated capacity commitment group

            // Period is used as given, without the +1 that I_Group and R_Group apply to their loop
            // indices.
            CCGroup_ID = ig.InsGroupID + "-" + rg.ResGroup_ID + ".c" + CPA_Type.ToString() + ".t" + time_index.ToString();
            v_name = "v(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + CPA_Type.ToString() + ",g" + the_instant_group.CapGrouping_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
            // Despite the field comment, v is created as a continuous variable, like the others.
            v_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, v_name); //floats
            if (the_resgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = v_var;
                the_resgroup.the_system.the_opt_methodology.vars_iter++;
            }
            w_name = "w(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + CPA_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
            w_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, w_name); //floats
            if (the_resgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = w_var;
                the_resgroup.the_system.the_opt_methodology.vars_iter++;
            }
            // h and f are created only when the lead time ends within the horizon. For example,
            // num_t_opt=12 and std_LT_rg=2 give periods up to 10. For later periods h_var and
            // f_var stay null, so any code building constraints must check for null. The
            // registration order is v, w, then h and f when they exist.
            if (Period <= data.num_t_opt - data.std_LT_rg) //only for capacity committments incurring lead times not later than the last period
            {
                h_name = "h(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + CPA_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
                h_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, h_name); //floats
                if (the_resgroup.the_system.the_opt_methodology != null)
                { //put pointer to this variable in the variable array in the optimization object
                    the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = h_var;
                    the_resgroup.the_system.the_opt_methodology.vars_iter++;
                }
                f_name = "f(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + CPA_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
                f_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, f_name); //floats
                if (the_resgroup.the_system.the_opt_methodology != null)
                { //put pointer to this variable in the variable array in the optimization object
                    the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = f_var;
                    the_resgroup.the_system.the_opt_methodology.vars_iter++;
                }
            }
        }
    }

    /// <summary>
    /// One offering decision for a patient group, institution and care plan at a given period.
    /// </summary>
    class CPA_Group //care plan alternative group
    {
        public int Offered_Period; //period of treatment offering
        public int CPA_Type; //type of care plan alteratnive
        public I_Group the_insgroup; //institution group relevant to this alternative
        public P_Group the_patgroup; //patient group relevant to this alternative
        public CR_Group the_capreq; //capacity requirement group associated with this care plan alternative
        public string CPAGroup_ID; //name of care plan alternative group to be used in output file

        public INumVar y_var; //INumVar pointer corresponding to the offering decision of the group
        public string y_name; //name of the INumVar for results output
        public double y_value; //value of the y_var

        /// <summary>
        /// Registers itself with the patient group and the institution group. the_capreq stays null
        /// until a CR_Group is built for this alternative.
        /// </summary>
        public CPA_Group(I_Group ins, P_Group new_pat, int type, int offer_time, DATA data, Cplex Cplex_Model)
        {
            //constructor
            the_insgroup = ins;
            the_patgroup = new_pat;
            CPA_Type = type;
            Offered_Period = offer_time;

            new_pat.Alt_CP_List.Add(this); //add this alternative group to the patient group's offerable alternatives list
            ins.Offered_CP_List.Add(this);  //add this alternative group to the institution group's offerable alternatives list

            // The ID combines the patient and institution IDs, so both must already be set.
            CPAGroup_ID = the_patgroup.PatGroup_ID + "-" + the_insgroup.InsGroupID + ".c" + CPA_Type; //ID

            y_name = "y(t" + Offered_Period.ToString() + ",p" + the_patgroup.PG_Type.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + CPA_Type.ToString() + ")"; //variable name
            y_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, y_name); //define the variable
            if (the_insgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_insgroup.the_system.the_opt_methodology.vars[the_insgroup.the_system.the_opt_methodology.vars_iter] = y_var;
                the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
        }
    }

    /// <summary>
    /// Ties an instant grouping to a care plan alternative. The constructor overwrites the
    /// alternative's the_capreq, so each alternative keeps only the last requirement built for it.
    /// </summary>
    class CR_Group //capacity requirement group
    {

        public int Period; //period of offering
        public CG_Group the_capgrouping; //associated instant group
        public CPA_Group the_careplanalt; //associated care plan alternative group
        public CA_Group the_capalloc; //upward link to the capacity allocation group associated with this requirement
        public double standard_cr; //standard cr's capacity
        public string CR_GroupID; //name of this requirement group, to be used in output file

        public CR_Group(CG_Group group, CPA_Group cp, double capacity, int time)
        {
            //constructor
            the_capgrouping = group;
            the_careplanalt = cp;
            standard_cr = capacity;
            Period = time;
            cp.the_capreq = this;
            // The two IDs are joined directly, with no separator between them.
            CR_GroupID = "cr." + the_capgrouping.capgrouping_ID + the_careplanalt.CPAGroup_ID; //ID
        }

    }

    /// <summary>
    /// Allocates capacity from a level-2 instant group to one requirement. It creates the x
    /// variable and becomes the requirement's the_capalloc.
    /// </summary>
    class CA_Group //capacity allocation group
    {

        public double GroupCapacity; //actual amount of capacity of the institution group required by this allocation (even though some of the capacity might not be used until its lead time completes - this is used in the resource utilization results)
        public int Period; //period of offering
        public CG_Group the_capgroup; //upward link to instant group
        public CR_Group the_capreq; //associated capacity requirement group
        public string ca_ID; //name of this allocation group for output file

        public INumVar x_var; //INumVar corresponding to this capacity allocation group
        public string x_name; //name of x_var
        public double x_value; //value of x_var

        /// <summary>
        /// cr must already be linked to a CPA_Group, because the ID and the name read its patient
        /// group and type. group must be level 2 so that CA_list exists.
        /// </summary>
        public CA_Group(CG_Group group, CR_Group cr, double capacity, int time, Cplex Cplex_Model)
        {
            //constructor
            ca_ID = "ca." + cr.CR_GroupID; //define ID
            the_capgroup = group;  //down group
            the_capreq = cr; //up cr
            GroupCapacity = capacity;
            Period = time;

            // Replaces any earlier allocation linked to this requirement.
            the_capreq.the_capalloc = this; //point to this from the up cr group
            the_capgroup.CA_list.Add(this);

            // The indices are taken from the requirement's care plan alternative and the group's
            // institution type. The group's own CarePlanAlt_Type is not used.
            x_name = "x(t" + Period.ToString() + ",p" + the_capreq.the_careplanalt.the_patgroup.PG_Type.ToString() + ",i" + the_capgroup.the_insgroup.IG_Type.ToString() + ",c" + the_capreq.the_careplanalt.CPA_Type.ToString() + ",g" + the_capgroup.CapGrouping_Type.ToString() + ")"; //define the variable name
            x_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, x_name); //define the variable
            if (the_capgroup.the_insgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_capgroup.the_insgroup.the_system.the_opt_methodology.vars[the_capgroup.the_insgroup.the_system.the_opt_methodology.vars_iter] = x_var;
                the_capgroup.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
        }
    }

    /// <summary>
    /// Instant grouping of an institution's care plan capacity at one period. Level 1 groups by
    /// resource mix and level 2 by patient group.
    /// </summary>
    class CG_Group //instant group class
    {

        public int CarePlanAlt_Type; //type of care plan alternative corresponding to the CG
        public int CapGrouping_Type; //type of instant grouping corresponding to this CG
        public int CapGrouping_Level; //level of the instant grouping (1 for resource mix, 2 for patient group)
        public int Period; //period of offering
        public double Hiring; //hiring
        public double Firing; //firing
        public I_Group the_insgroup; //institution group relevant to this CG
        public List<CC_Group> CC_List; //List of Capacity Commitment groups associated with this instant group,
        public List<CR_Group> CR_List; //List of capacity requirement groups associated with this instant grouping
        public List<CA_Group> CA_list; //List of capacity allocation groups associated with this instant grouping
        public List<CT_Group> in_transfers_list; //List of transfers associated with this instant group from the left
        public List<CT_Group> out_transfers_list; //List of transfers associated with this instant group from the right
        public string capgrouping_ID; //instant grouping ID

        //caculate idle capacity
        public double Idle_Cap; //the amount of capacity that is left unused in this instant group, required mainly to favor the allocation flexibility objective
        /// <summary>
        /// Sums the commitments and subtracts the allocations, then caches the result in Idle_Cap.
        /// For example, commitments 5 and 3 with an allocation of 6 give 2. With empty lists the
        /// result is 0.
        /// </summary>
        public double Idle_Capacity() //calculate idle capacity by subtracting the amount of allocated capacity from the total resource group capacity committments to this group
        {
            double Total_Committed_Cap = 0;
            foreach (CC_Group current_cc in CC_List)
                Total_Committed_Cap += current_cc.GroupCapacity;

            double Total_Allocated_Cap = 0;
            foreach (CA_Group current_ca in CA_list)
                Total_Allocated_Cap += current_ca.GroupCapacity;

            Idle_Cap = Total_Committed_Cap - Total_Allocated_Cap;

            return Total_Committed_Cap - Total_Allocated_Cap;
        }


        /// <summary>
        /// ins must already have InsGroupID set. The group adds itself to ins.CapGrouping_list.
        /// </summary>
        public CG_Group(DATA data, I_Group ins, int cpa_type, int cg_type, int cg_level, int time)
        {
            //constructor
            CarePlanAlt_Type = cpa_type;
            CapGrouping_Type = cg_type;
            CapGrouping_Level = cg_level;
            Period = time;
            // Only level 1 is treated specially; any other level gets the patient-group form of
            // the ID.
            if (CapGrouping_Level == 1) //define ID
                capgrouping_ID = "g/" + ins.InsGroupID + ".c" + cpa_type.ToString() + ".r" + cg_type.ToString() + "/t" + time.ToString();
            else
                capgrouping_ID = "g/" + ins.InsGroupID + ".c" + cpa_type.ToString() + ".p" + cg_type.ToString() + "/t" + time.ToString();
            Hiring = 0;
            Firing = 0;
            the_insgroup = ins;
            ins.CapGrouping_list.Add(this);
            //for further indexing purposes
            //both levels keep the commitment and allocation lists, so Idle_Capacity can sum them
            CC_List = new List<CC_Group>();
            CA_list = new List<CA_Group>();
            if (CapGrouping_Level == 1)
            {
                out_transfers_list = new List<CT_Group>();
            }
            if (CapGrouping_Level == 2)
            {
                in_transfers_list = new List<CT_Group>();
                CR_List = new List<CR_Group>();
            }
        }
    }

    /// <summary>
    /// A transfer from a level-1 group to a level-2 group. It carries transfer, excess, shortage
    /// and decrease variables.
    /// </summary>
    class CT_Group //transfer class
    {

        public int Period; //period of offering
        public double GroupCapacity; //capacity of the transfer
        public CG_Group the_from_group; //associated instant group from the left
        public CG_Group the_to_group; //associated instant group from the right
        public string CTGroup_ID; //ID of this transfer group

        public INumVar u_var; //INumVar corresponding to the actual transfer amount
        public string u_name; //name of the transfer variable for output file
        public double u_value; //value of the transfer variable for output file
        public INumVar e_var; //INumVar corresponding to the excess capacity (leftover) in the transfers
        public string e_name; //name of excess capacity variable for output file
        public double e_value; //value of the excess capcity variable for output file
        public INumVar f_var; //INumVar corresponding to the amount of uncovered requirement (shortage)
        public string f_name; //name of the shortage variable for output file
        public double f_value; //value of the shortage variable for output filed
        public INumVar d_var; //INumVar corresponding to the amount of decrease in the resource grouping capacity (same as u_var, they are equal in value)
        public string d_name; //name of the decrease variable for output file
        public double d_value; //value of the decrease variable for output file

        /// <summary>
        /// from must be level 1 and to must be level 2, because only those levels create the out
        /// and in transfer lists.
        /// </summary>
        public CT_Group(CG_Group from, CG_Group to, double capacity, int time, Cplex Cplex_Model)
        {
            //constructor
            CTGroup_ID = "ct." + from.capgrouping_ID + "-" + to.capgrouping_ID; //define ID
            the_from_group = from;
            the_to_group = to;
            GroupCapacity = capacity;
            Period = time;

            the_from_group.out_transfers_list.Add(this); //add to this instant group's out transfers list
            the_to_group.in_transfers_list.Add(this); //add to that instant groups' in transfers list

            //for the transfer variable
            u_name = "u(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            u_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, u_name); //floats
            // The source group's system decides registration. The order in the vars array is u, e,
            // f, d.
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = u_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
            //for excess capacity
            e_name = "e(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            e_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, e_name); //floats
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = e_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
            //for shortage 
            f_name = "f(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            f_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, f_name); //floats
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = f_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
            //for decreases
            d_name = "d(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            d_var = Cplex_Model.NumVar(0, double.MaxValue, NumVarType.Float, d_name); //floats
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            { //put pointer to this variable in the variable array in the optimization object
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = d_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
        }

    }
}
