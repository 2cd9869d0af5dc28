using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeBakim
{
    class SIMSYSTEM
    {
        bool error = false;

        public int rep_ID;      //replication ID

        //Agent Classes
        public List<Institution> Ins_List;
        public List<Resource> Res_List;
        public List<Patient> Entering_Patients;

        //SIMPLIFIED variables

        public bool Avoided_Firing; //true if original firing is avoided due to newly hired/fired care-cards with 1-month leadtime

        //Allocation heuristic tiebreakers
        public double epsilon;       //tolerance parameter... Use 0.00001

        public int[,] Res_Competition_Levels_rg_t;
        public int[,] Ins_Efficiency_Gains_Levels_ig_t;
        public double[,] Contracted_Resource_Capacity_rg_t;
        public double[,] Available_Resource_Capacity_rg_t;

        public double[,,] Selecting_Entering_Patients_ig_c_t;
        public double[,] Contracted_Resource_Capacity_c_t;


        //Data

        public SIMREPORT Sim_Report;

        //..................
        //..................
        public SIMSYSTEM(DATA data, int rep)
        {
            this.rep_ID = rep;

            this.epsilon = data.epsilon;

            this.Ins_List = new List<Institution>();
            this.Res_List = new List<Resource>();

            this.Res_Competition_Levels_rg_t = new int[data.num_rg, data.num_t_sim];
            this.Ins_Efficiency_Gains_Levels_ig_t = new int[data.num_ig, data.num_t_sim];
            this.Contracted_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_sim];
            this.Available_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_sim];
            this.Selecting_Entering_Patients_ig_c_t = new double[data.num_ig, data.num_c, data.num_t_sim];
            this.Contracted_Resource_Capacity_c_t = new double[data.num_c, data.num_t_sim];

            this.Sim_Report = new SIMREPORT(data,rep, this);

        }//SIMSYSTEM constructor
        //..................
        //..................

        public SIMSYSTEM(DATA data)
        {


        }//SIMSYSTEM for optimization constructor


        //..................
        //..................
        public void Create_Institution_Agents_and_CapGroupings(DATA data)
        {
            for (int ig_iter = 1; ig_iter <= data.num_ig; ig_iter++)
            {
                //Create the Agents and store in list
                for (int agentID = 1; agentID <= data.num_ig_agents_i[ig_iter - 1]; agentID++)
                {
                    Institution ins_agent = new Institution(agentID, ig_iter, data.num_t_sim, this, data);
                    this.Ins_List.Add(ins_agent);

                   //Create CapGrouping agent objects. Note that in each inst agent, this is a many to many relation

                    for (int cg_level = 1; cg_level <= 2; cg_level++)
                    {
                        CapGrouping prev_cg;

                        for (int c_iter = 1; c_iter <= data.num_c; c_iter++)
                        {
                            //level 2 groupings are keyed by patient group
                            for (int rg_iter = 1; rg_iter <= (cg_level == 1 ? data.num_rg : data.num_pg); rg_iter++)
                            {
                                for (int t_iter = 1; t_iter <= data.num_t_sim; t_iter++)
                                {
                                    //In each period, a CapGrouping agent is created
                                    // and tied to the CapGrouping of the previous period

                                    CapGrouping curr_cg;

                                    if (t_iter == 1) //If this is the first period, create and store in the instance's array
                                    {
                                        curr_cg = new CapGrouping(data, ins_agent, c_iter, cg_level, rg_iter, t_iter);

                                        prev_cg = curr_cg;

                                        ins_agent.CapGrouping_array_t_c_rg_cg[t_iter - 1, c_iter - 1, rg_iter - 1, cg_level - 1] = curr_cg;

                                        //Note that the rest of the capgrouping attributes will be assigned throughout the simulation
                                    }
                                    else //Otherwise, do the same but also assign the prev-next relationships
                                    {
                                        curr_cg = new CapGrouping(data, ins_agent, c_iter, cg_level, rg_iter, t_iter);

                                        // The previous period's grouping is read from the array
                                        // because prev_cg holds the previous loop item, which
                                        // belongs to a different resource group or plan type.
                                        prev_cg = ins_agent.CapGrouping_array_t_c_rg_cg[t_iter - 1 - 1, c_iter - 1, rg_iter - 1, cg_level - 1];

                                        prev_cg._Next_Periods_CG = curr_cg;
                                        curr_cg._Former_Periods_CG = prev_cg;

                                        prev_cg = curr_cg;

                                        ins_agent.CapGrouping_array_t_c_rg_cg[t_iter - 1, c_iter - 1, rg_iter - 1, cg_level - 1] = curr_cg;
                                    }

                                }//end for t_iter


                            }//ene for rg_iter
                        }//end for c_iter
                    }//end for cg level
                }//end for agentID
            }//end for ig_iter

        }//Create_Institution_Agents_and_CapGroupings end method
        //..................
        //..................

        public void Create_Resource_Agents(DATA data)
        {
            //anticipated supply change supplied after initial arrangements are done
            int period = data.SimTime_Change_Resource_Supply;
            int num_rg_agents;
            for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
            {

                num_rg_agents = 0;
                int max_num_rg_agents = data.num_initial_rg_agents_r[rg_iter - 1];
                // The cast truncates toward zero. Example: 10 agents with impact -0.2 gives 8, and
                // with +0.33 gives 13.
                int anticipated_num_rg_agents = (int)((1 + data.Impact_Level_Change_Resource_Supply) * data.num_initial_rg_agents_r[rg_iter - 1]);

                // The larger of the two counts is created, so both a shrinking and a growing
                // supply can be modelled with fixed agents.
                if (max_num_rg_agents > anticipated_num_rg_agents) num_rg_agents = max_num_rg_agents;
                else num_rg_agents = anticipated_num_rg_agents;

                //creating specified number of agents
                for (int agentID_iter = 1; agentID_iter <= num_rg_agents; agentID_iter++)
                {
                    Resource res = new Resource(agentID_iter, rg_iter, data.std_cap_rg, data.std_LT_rg, data.num_t_sim, this);
                    this.Res_List.Add(res);
                }
                
                // Agents above the anticipated count exist at start and have zero capacity from
                // the change period on. Example: 10 created, 8 anticipated, so agents .9 and .10
                // leave.
                if (max_num_rg_agents > anticipated_num_rg_agents)
                {
                    //these resources leave at the change period
                    for (int agentID_iter = anticipated_num_rg_agents + 1; agentID_iter <= num_rg_agents; agentID_iter++)
                    {
                        //find the one wanted
                        Resource res = Res_List.Find(x => x.Agent_ID == "r" + rg_iter.ToString() + "." + agentID_iter.ToString());

                        //make the available capacity 0 in remaining periods
                        for (int t = period; t <= data.num_t_sim; t++)
                            res.Available_Timely_Res_Capacity_t[t - 1] = 0;

                    }

                }
                else if (max_num_rg_agents < anticipated_num_rg_agents)
                {
                    //update the avail cap initially to zero, since the res has not arrived yet!
                    for (int agentID_iter = max_num_rg_agents + 1; agentID_iter <= num_rg_agents; agentID_iter++)
                    {
                        //find the one wanted
                        Resource res = Res_List.Find(x => x.Agent_ID == "r" + rg_iter.ToString() + "." + agentID_iter.ToString());

                        //make the available capacity 0 in periods before the change period
                        for (int t = 1; t <= data.num_t_sim && t < period; t++)
                            res.Available_Timely_Res_Capacity_t[t - 1] = 0;

                    }

                }

                


            }//end for rg_iter

        }//Create_Resource_Agents end method
        //..................
        //..................
        //..................
        //..................
        public void Initialize_Resource_Capacity_Contracts_OnebyOne(DATA data, SIMSYSTEM Sim_Model, String message, Random random_number)
        {
            //this function initializes the resource contracts for period 1:
            //choosing rg, ins,capgroup from each list with _t=1, cpatype=1, cglevel=1, rgtype=rg, 
            //(#pgtypes)_pat_i =>(#pgtypes)_resource_capgroups_for_institution_i
            //Note that a carecard is never reservered to a single patient but to a group of weekly patients, 
            //e.g. the resource is kept busy but not the carecard.
            //allocate all capacity for each period and subsequently make the arrangements.

            int[] num_res_rg = new int[data.num_rg];
            foreach (Resource curr_r in this.Res_List)
            {
                // RG_Type is 1-based.
                num_res_rg[curr_r.RG_Type - 1] += 1;
            }

            Resource[] res_array = new Resource[this.Res_List.Count()];
            Institution[] ins_array = new Institution[this.Ins_List.Count()];

            //using array to initialize at period 1
            int n = 0;
            int rg_iter, ins_iter, cum_res_iter, res_iter,t;
            // Res_List is filled in ascending resource group order, so each group is a contiguous
            // block. cum_res_iter is the block's start and res_iter the offset into it.
            foreach (Resource curr_res in this.Res_List)
            {
                res_array[n] = curr_res;
                n += 1;
            }
            n = 0;
            foreach (Institution curr_ins in this.Ins_List)
            {
                ins_array[n] = curr_ins;
                n += 1;
            }

            ins_iter = 0;

            List<CapGrouping> possible_cg_list = new List<CapGrouping>();
            List<CapGrouping> shuffled_cg_list = new List<CapGrouping>();

            //temp value to keep track of the current res index
            cum_res_iter = 0;
            //create the _ex contract arrangements
            res_iter = 0;
            double contracted_cap;

            // rg_iter advances only once every resource of the group has been used. Institutions
            // are visited in order, and each one offers its shuffled level 1 groupings of period
            // 1.
            for (rg_iter = 0; rg_iter < data.num_rg; )
            {
                ins_iter = 0;
                //a group without resources has nothing to allocate
                if (num_res_rg[rg_iter] == 0)
                {
                    rg_iter += 1;
                    continue;
                }
                //until you allocate all resource of this rg_type
                while (ins_iter < this.Ins_List.Count() && res_iter != num_res_rg[rg_iter])
                {
                    possible_cg_list.Clear();
                    shuffled_cg_list.Clear();

                    //this list determines the level 1 (real not fictional - excess goes to Temp) cg's in the first period that are of this rg_type. 
                    possible_cg_list = ins_array[ins_iter].CapGrouping_list.FindAll(x => x.Period == 1 && x.CG_Type == res_array[cum_res_iter + res_iter].RG_Type && x.CG_Level == 1);

                    shuffled_cg_list = Sim_Model.Shuffle_CapGrouping_List(random_number, possible_cg_list, shuffled_cg_list);

                    //for each order in shuffled list
                    foreach (CapGrouping shuffled_cg in shuffled_cg_list)
                    {
                        if (res_iter == num_res_rg[rg_iter]) break;
                        else
                        {
                            Institution curr_ins = ins_array[ins_iter];
                            Resource curr_res = res_array[cum_res_iter + res_iter];

                            t = 1;
                            contracted_cap = res_array[cum_res_iter + res_iter].Available_Timely_Res_Capacity_t[t - 1];

                            // A resource with no capacity in period 1 still uses up its slot but
                            // gets no contract, so it stays uncontracted.
                            if (contracted_cap > data.epsilon)
                            {
                                ContractedCap new_CC = new ContractedCap(curr_ins, curr_res, shuffled_cg, t);
                                new_CC.Change_Capacity_and_Make_Arrangements(contracted_cap, data, Sim_Model, message);

                                //initialize the former-next link in  singly-linked list
                                ContractedCap former_CC = new_CC;

                                //initialize and create the linked list all along periods
                                for (t = 2; t <= data.num_t_sim; t++)
                                {
                                    possible_cg_list = new List<CapGrouping>();
                                    possible_cg_list = this.Ins_List.Find(x => x.Agent_ID == curr_ins.Agent_ID).CapGrouping_list.
                                        FindAll(x => x.Period == t && x.CPA_Type == shuffled_cg.CPA_Type && x.CG_Type == curr_res.RG_Type && x.CG_Level == 1);

                                    CapGrouping current_cg = this.Ins_List.Find(x => x.Agent_ID == curr_ins.Agent_ID).CapGrouping_list.
                                        Find(x => x.Period == t && x.CPA_Type == shuffled_cg.CPA_Type && x.CG_Type == curr_res.RG_Type && x.CG_Level == 1);

                                    ContractedCap curr_CC = new ContractedCap(curr_ins, curr_res, current_cg, t);
                                    curr_CC.Change_Capacity_and_Make_Arrangements(contracted_cap, data, Sim_Model, message);

                                    former_CC.Next_Periods_CC = curr_CC;
                                    curr_CC.Former_Periods_CC = former_CC;

                                    former_CC = curr_CC;
                                }//end for t = 2 to num_t_sim
                                res_iter += 1;
                            }
                            else res_iter += 1;
                        }


                    }//end foreach shuffled_cg_list

                    ins_iter += 1;
                    if (res_iter == num_res_rg[rg_iter])
                    {
                        rg_iter += 1;

                        cum_res_iter = cum_res_iter + res_iter;
                        res_iter = 0;

                        break;
                    }

                }//end while current_ins

            }//end for rg_iter

        }//Initialize_Resource_Contracts end method
        //..................
        //..................
        public void Initialize_Resource_Capacity_Contracts_Randomly(DATA data, SIMSYSTEM Sim_Model, String message, Random random_number)
        {
            //this function initializes the resource contracts for period 1:
            //describing cg's 
            //(#ig) instances in (#t_sim),(#pgtypes),(#rgtypes),(#cg_level=2)
            //and then looping over the describing cg's and describing resource agents

            Resource[] res_array = new Resource[this.Res_List.Count()];
            Institution[] ins_array = new Institution[this.Ins_List.Count()];

            //using array to initialize at period 1
            int n = 0;
            int t;
            foreach (Resource curr_res in this.Res_List)
            {
                res_array[n] = curr_res;
                n += 1;
            }
            n = 0;
            foreach (Institution curr_ins in this.Ins_List)
            {
                ins_array[n] = curr_ins;
                n += 1;
            }
            // One entry per institution, plan type and resource group, using level 1 groupings of
            // period 1. A resource may draw a grouping whose CG_Type differs from its own RG_Type.
            int cg_size = Ins_List.Count() * data.num_rg * data.num_c;
            CapGrouping[] cg_array = new CapGrouping[cg_size];

            int index = 0;
            //initialization of curr cg array - pick from cg_level = 1 in the first period
            for (int i = 0; i < Ins_List.Count(); i++)
                for (int c = 0; c < data.num_c; c++)
                    for (int rg = 0; rg < data.num_rg; rg++)
                    {
                        cg_array[index] = ins_array[i].CapGrouping_array_t_c_rg_cg[0, c, rg, 0];
                        index += 1;
                    }

            //temporary
            double contracted_cap;

            //for each resource agent in the system initialize contract parameters
            for (int agentID_iter = 0; agentID_iter < this.Res_List.Count(); agentID_iter++)
            {

                //choosing capgrouping cg
                int cg_iter = random_number.Next(0, cg_array.Count());

                //apply changes over the selected row
                Institution curr_ins = cg_array[cg_iter].the_ins;
                Resource curr_res = res_array[agentID_iter];

                t = 1;
                contracted_cap = res_array[agentID_iter].Available_Timely_Res_Capacity_t[t - 1];


                ContractedCap new_CC = new ContractedCap(curr_ins, curr_res, cg_array[cg_iter], t);
                new_CC.Change_Capacity_and_Make_Arrangements(contracted_cap, data, Sim_Model, message);

                //initialize the former-next link in  singly-linked list
                ContractedCap former_CC = new_CC;

                //initialize and create the linked list all along periods
                for (t = 2; t <= data.num_t_sim; t++)
                {

                    List<CapGrouping> possible_cg_list = new List<CapGrouping>();

                    possible_cg_list = this.Ins_List.Find(x => x.Agent_ID == curr_ins.Agent_ID).CapGrouping_list.
                        FindAll(x => x.Period == t && x.CPA_Type == cg_array[cg_iter].CPA_Type && x.CG_Type == curr_res.RG_Type && x.CG_Level == 1);

                    // Later periods use the institution's grouping that matches the plan type and
                    // the resource's own RG_Type.
                    CapGrouping curr_cg = this.Ins_List.Find(x => x.Agent_ID == curr_ins.Agent_ID).CapGrouping_list.
                        Find(x => x.Period == t && x.CPA_Type == cg_array[cg_iter].CPA_Type && x.CG_Type == curr_res.RG_Type && x.CG_Level == 1);

                    ContractedCap curr_CC = new ContractedCap(curr_ins, curr_res, curr_cg, t);
                    curr_CC.Change_Capacity_and_Make_Arrangements(contracted_cap, data, Sim_Model, message);

                    former_CC.Next_Periods_CC = curr_CC;
                    curr_CC.Former_Periods_CC = former_CC;

                    former_CC = curr_CC;
                }//end for t = 2 to num_t_sim

            }//end for Res_List's


        }//Initialize_Resource_Capacity_Contracts_Randomly end method
        //..................
        //..................
        public void Initialize_Efficiency_Gains_Levels_for_First_Period(DATA data)
        {
            int curr_period_1 = 0;


            //initialize states
            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                double num_patients_selecting_ins_ig_truncated = 0;

                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                {
                    //accumulate over inst and type over patient types
                    num_patients_selecting_ins_ig_truncated += this.Selecting_Entering_Patients_ig_c_t[ig_iter, c_iter, curr_period_1];
                }

                double market_share_ig_truncated = num_patients_selecting_ins_ig_truncated / data.tot_p_agents;
                this.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, curr_period_1] = data.Calculate_Efficiency_Gain_Level(data, market_share_ig_truncated, curr_period_1);
            }//end for ig_iter


        }//Initialize_Efficiency_Gains_Levels_for_First_Period end method
        //..................
        //..................

        public void Initialize_Competition_Levels_for_First_Period(DATA data)
        {
            int curr_period_1 = 0;

            //initialization of state vars for resource contracts and competition
            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                this.Contracted_Resource_Capacity_rg_t[rg_iter, curr_period_1] = 0;
                this.Available_Resource_Capacity_rg_t[rg_iter, curr_period_1] = 0;

                foreach (Resource curr_res in this.Res_List.FindAll(x => x.RG_Type == rg_iter + 1))
                {
                    this.Contracted_Resource_Capacity_rg_t[rg_iter, curr_period_1] = Contracted_Resource_Capacity_rg_t[rg_iter, curr_period_1] + curr_res.Contracted_Res_Capacity_t[curr_period_1];
                    this.Available_Resource_Capacity_rg_t[rg_iter, curr_period_1] = Available_Resource_Capacity_rg_t[rg_iter, curr_period_1] + curr_res.Available_Timely_Res_Capacity_t[curr_period_1];
                }
            }//end for rg_iter

            //determining the resource competition level of each res

            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                // Division by zero available capacity gives NaN or Infinity, not an exception.
                double max_utilization_rate_rg_truncated = this.Contracted_Resource_Capacity_rg_t[rg_iter, curr_period_1] / this.Available_Resource_Capacity_rg_t[rg_iter, curr_period_1];
                this.Res_Competition_Levels_rg_t[rg_iter, curr_period_1] = data.Calculate_Competition_Level(data, Math.Round(max_utilization_rate_rg_truncated, 8), curr_period_1);

            }//end for all res


        }//Initialize_Competition_Levels_for_First_Period end method
        //..................
        //..................
        public void Record_Capacity_Levels_for_First_Period(DATA data)
        {
            int t = 0;

            foreach (Institution curr_ins in Ins_List)
            {
                for (int c = 0; c < data.num_c; c++)
                {
                    for (int rg = 0; rg < data.num_rg; rg++)
                    {
                        // Period 1 totals per plan type are summed over institutions and resource
                        // groups from level 1 groupings.
                        this.Contracted_Resource_Capacity_c_t[c, t] += curr_ins.CapGrouping_array_t_c_rg_cg[t, c, rg, 0]._Total_Cap;

                    }//end for rg
                }//end for c
            }//end foreach ins

        }//Record_Capacity_Levels_for_First_Period
        //..................
        //..................

        public void FOR_OPT_Create_Institution_Agents_and_CapGroupings(DATA data)
        {

            this.Ins_List = new List<Institution>();

            for (int ig_iter = 1; ig_iter <= data.num_ig; ig_iter++)
            {
                //Create the Agents and store in list
                for (int agentID = 1; agentID <= data.num_ig_agents_i[ig_iter - 1]; agentID++)
                {
                    Institution ins_agent = new Institution(agentID, ig_iter, data.num_t_sim, this, data);
                    this.Ins_List.Add(ins_agent);

                    for (int cg_level = 1; cg_level <= 2; cg_level++)
                    {
                        for (int t_iter = 1, c_iter = 1; c_iter <= data.num_c; c_iter++)
                        {
                            for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
                            {
                                CapGrouping curr_cg = new CapGrouping(data, ins_agent, c_iter, cg_level, rg_iter, t_iter);
                            }//ene for rg_iter
                        }//end for c_iter
                    }//end for cg level
                }//end for agentID
            }//end for ig_iter

        }//Create_Institution_Agents_and_CapGroupings end method
        //..................
        //..................
        public void FOR_OPT_Create_Resource_Agents(DATA data)
        {
            this.Res_List = new List<Resource>();

            //anticipated supply change supplied after initial arrangements are done
            int period = data.SimTime_Change_Resource_Supply;
            int num_rg_agents;
            for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
            {

                num_rg_agents = 0;
                int max_num_rg_agents = data.num_initial_rg_agents_r[rg_iter - 1];
                int anticipated_num_rg_agents = (int)((1 + data.Impact_Level_Change_Resource_Supply) * data.num_initial_rg_agents_r[rg_iter - 1]);

                if (max_num_rg_agents > anticipated_num_rg_agents) num_rg_agents = max_num_rg_agents;
                else num_rg_agents = anticipated_num_rg_agents;

                //creating specified number of agents
                for (int agentID_iter = 1; agentID_iter <= num_rg_agents; agentID_iter++)
                {
                    Resource res = new Resource(agentID_iter, rg_iter, data.std_cap_rg, data.std_LT_rg, data.num_t_sim, this);
                    this.Res_List.Add(res);
                }

                if (max_num_rg_agents > anticipated_num_rg_agents)
                {
                    //these resources leave at the change period
                    for (int agentID_iter = anticipated_num_rg_agents + 1; agentID_iter <= num_rg_agents; agentID_iter++)
                    {
                        //find the one wanted
                        Resource res = Res_List.Find(x => x.Agent_ID == "r" + rg_iter.ToString() + "." + agentID_iter.ToString());

                        //make the available capacity 0 in remaining periods
                        for (int t = period; t <= data.num_t_sim; t++)
                            res.Available_Timely_Res_Capacity_t[t - 1] = 0;

                    }

                }
                else if (max_num_rg_agents < anticipated_num_rg_agents)
                {
                    //update the avail cap initially to zero, since the res has not arrived yet!
                    for (int agentID_iter = max_num_rg_agents + 1; agentID_iter <= num_rg_agents; agentID_iter++)
                    {
                        //find the one wanted
                        Resource res = Res_List.Find(x => x.Agent_ID == "r" + rg_iter.ToString() + "." + agentID_iter.ToString());

                        //make the available capacity 0 in periods before the change period
                        for (int t = 1; t <= data.num_t_sim && t < period; t++)
                            res.Available_Timely_Res_Capacity_t[t - 1] = 0;

                    }

                }




            }//end for rg_iter

        }//Create_Resource_Agents end method
        //..................
        //..................

        public void FOR_OPT_Initialize_Resource_Capacity_Contracts_OnebyOne(DATA data, SIMSYSTEM Sim_Model, String message, Random random_number)
        {
            int error_large_number_res = 0;
            //this function initializes the resource contracts for period 1:
            //choosing rg, ins,capgroup from each list with _t=1, cpatype=1, cglevel=1, rgtype=rg, 
            //(#pgtypes)_pat_i =>(#pgtypes)_resource_capgroups_for_institution_i

            Resource[] res_array = new Resource[this.Res_List.Count()];
            Institution[] ins_array = new Institution[this.Ins_List.Count()];

            //using array to initialize at period 1
            int n = 0;
            int rg_iter, ins_iter, cum_res_iter, res_iter, t;
            foreach (Resource curr_res in this.Res_List)
            {
                res_array[n] = curr_res;
                n += 1;
            }
            n = 0;
            foreach (Institution curr_ins in this.Ins_List)
            {
                ins_array[n] = curr_ins;
                n += 1;
            }

            ins_iter = 0;

            List<CapGrouping> possible_cg_list = new List<CapGrouping>();
            List<CapGrouping> shuffled_cg_list = new List<CapGrouping>();

            //temp value to keep track of the current res index
            cum_res_iter = 0;
            //create the _ex contract arrangements
            res_iter = 0;

            for (rg_iter = 0; rg_iter < data.num_rg; )
            {
                ins_iter = 0;
                //a group without resources has nothing to allocate
                if (data.num_timely_rg_agents_r_t[rg_iter, 0] == 0)
                {
                    rg_iter += 1;
                    continue;
                }
                //until you allocate all resource of this rg_type
                while (ins_iter < this.Ins_List.Count() && res_iter != data.num_timely_rg_agents_r_t[rg_iter, 0])
                {
                    possible_cg_list.Clear();
                    shuffled_cg_list.Clear();

                    //this list determines the level 1 (real not fictional - excess goes to Temp) cg's in the first period that are of this rg_type. 
                    possible_cg_list = ins_array[ins_iter].CapGrouping_list.FindAll(x => x.Period == 1 && x.CG_Type == res_array[cum_res_iter + res_iter].RG_Type).FindAll(x => x.CG_Level == 1);

                    shuffled_cg_list = Sim_Model.Shuffle_CapGrouping_List(random_number, possible_cg_list, shuffled_cg_list);

                    // Counts the shuffles whose output length differs from the input. This can
                    // happen when shuffled_cg_list was not empty.
                    if (!(shuffled_cg_list.Count() == possible_cg_list.Count())) error_large_number_res += 1;


                    //for each order in shuffled list
                    foreach (CapGrouping shuffled_cg in shuffled_cg_list)
                    {
                        if (res_iter == data.num_timely_rg_agents_r_t[rg_iter, 0]) break;
                        else
                        {
                            Institution curr_ins = ins_array[ins_iter];
                            Resource curr_res = res_array[cum_res_iter + res_iter];

                            t = 1;
                            // Period 1 capacity is rounded to 8 decimals. Only a period 1 contract
                            // is made; no later periods are linked.
                            double arrangement_cap = ro(res_array[cum_res_iter + res_iter].Available_Timely_Res_Capacity_t[t - 1]);

                            if (arrangement_cap > data.epsilon)
                            {
                                ContractedCap new_CC = new ContractedCap(curr_ins, curr_res, shuffled_cg, t);
                                new_CC.Change_Capacity_and_Make_Arrangements(arrangement_cap, data, Sim_Model, message);
                            }
                            res_iter += 1;
                        }

                    }//end foreach shuffled_cg_list

                    ins_iter += 1;
                    if (res_iter == data.num_timely_rg_agents_r_t[rg_iter, 0])
                    {
                        rg_iter += 1;

                        //the group's block also holds the agents that only arrive with a supply increase
                        cum_res_iter = cum_res_iter + this.Res_List.Count(x => x.RG_Type == rg_iter);
                        res_iter = 0;

                        break;
                    }

                }//end while current_ins

            }//end for rg_iter

        }//Initialize_Resource_Contracts end method
        //..................
        //..................

        public void Create_Entering_Pat_Agents_CPAs_CRs_t(DATA data, int period)
        {
            if (this.Entering_Patients != null)
            {
                this.Entering_Patients = null;
            }
            this.Entering_Patients = new List<Patient>();

            //Create the entering patient agents, along with the possible care plan alternatives
            //and the capacity requirement for performing these care plan alternatives
            for (int pg_iter = 1; pg_iter <= data.num_pg; pg_iter++)
            {
                for (int p_iter = 1; p_iter <= data.num_pg_agents_p[pg_iter - 1]; p_iter++)
                {
                    //^create the patient agents
                    Patient pat = new Patient(p_iter, pg_iter, period, this);
                    this.Entering_Patients.Add(pat);

                    //^create the CP alts and link to the patient
                    foreach (Institution ins_agent in this.Ins_List)
                    {
                        for (int c_iter = 1; c_iter <= data.num_c; c_iter++)
                        {
                            CarePlanAlt cpa = new CarePlanAlt(ins_agent, pat, c_iter, period);

                            //Since we are not using a two stage decomposition different
                            //resources of same type will have similar cap requirement, so it 
                            //can be determined over the capgroups
                            CapGrouping cg = cpa.the_ins.CapGrouping_array_t_c_rg_cg[period - 1, c_iter - 1, pg_iter - 1, 1];
                            // The standard requirement depends only on plan type, so it is stored
                            // once per plan through its capacity requirement object.
                            double standard_cr = Math.Round(data.std_cr_c[cpa.CPA_Type - 1], 8);
                            CapReq hr = new CapReq(cg, cpa, period);
                            hr.standard_cr = standard_cr;
                            //creating a soft-link between Care Plans and Capacity Groupings via Hypotetical Resources

                        }//end foreach c_iter
                    }//end foreach ins_agent
                }//end for p_iter
            }//end for pg_iter
        }//Create_Entering_Pat_Agents_CPAs_CRs_t end method
        //..................
        //..................
        public void Calculate_Current_Efficiency_Gains_Levels(DATA data, int curr_period)
        {
            int t = curr_period - 1;


            //^select corresponding indices
            for (int ig_iter = 0; ig_iter < data.num_ig; ig_iter++)
            {
                //^range for loop to compute the ins market state based on the state vars

                double num_patients_selecting_ins_ig_truncated = 0;

                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                {
                    //accumulate over inst and type over patient types
                    num_patients_selecting_ins_ig_truncated += this.Selecting_Entering_Patients_ig_c_t[ig_iter, c_iter, t];
                }

                double market_share_ig_truncated = Math.Round(num_patients_selecting_ins_ig_truncated / data.tot_p_agents, 8);
                this.Ins_Efficiency_Gains_Levels_ig_t[ig_iter, t] = data.Calculate_Efficiency_Gain_Level(data, market_share_ig_truncated, t);

            }//end for ins_iter


        }//Calculate_Current_Efficiency_Gains_Levels end method
        //..................
        //..................
        public double ro(double number)
        {
            // Rounding to 8 decimals keeps accumulated floating point error from flipping epsilon
            // comparisons. Math.Round uses banker's rounding by default.
            return Math.Round(number, 8);
        }
        //..................
        //..................

        public int Decide_Imposed_Selection(DATA data, int Num_Remaining_Entering_Patients, int curr_period)
        {
            //initialize t
            int t = curr_period - 1;

            double available_t_cap_initial_truncated = 0;
            double required_standard_cr = 0;
            double CR_coefficient = 0;

            //calculating whether there is available capacity
            //for each patient type, 

            double[] num_pat_of_type_c_that_can_be_served_at_current_time = new double[data.num_c];

            //accumulate available capacity of  all resource groups, not settiling for any type
            for (int c_iter = 0; c_iter < data.num_c; c_iter++)
            {
                num_pat_of_type_c_that_can_be_served_at_current_time[c_iter] = 0;

                foreach (Institution curr_ins in Ins_List)
                {
                    available_t_cap_initial_truncated = 0;

                    int ig_iter = curr_ins.IG_Type - 1;
                    //accumulate available capacity over all res grps for care plan alt 

                    CR_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_ins, curr_period);

                    required_standard_cr = data.std_cr_c[c_iter];

                    double total_required_standard_cr = CR_coefficient * required_standard_cr;

                    for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    {
                        double total_cap_truncated = Math.Round(curr_ins.CapGrouping_array_t_c_rg_cg[t, c_iter, rg_iter, 0]._Total_Cap,8);
                        double utilized_cap_truncated = Math.Round( curr_ins.CapGrouping_array_t_c_rg_cg[t, c_iter, rg_iter, 0]._Utilized_Cap,8);
                        double unutilized_cap_truncated = Math.Round(total_cap_truncated - utilized_cap_truncated,8);
                        available_t_cap_initial_truncated = Math.Round(available_t_cap_initial_truncated + unutilized_cap_truncated,8);

                    }

                    // Whole patients per institution, floored before summing over institutions.
                    // Example: 5.5 units with requirement 2 adds 2.
                    num_pat_of_type_c_that_can_be_served_at_current_time[c_iter] = num_pat_of_type_c_that_can_be_served_at_current_time[c_iter] + Math.Floor(Math.Round(available_t_cap_initial_truncated, 8)/total_required_standard_cr);

                }//end foreach ins

            }//end for c_iter


            int impose_too_many = 0;
            // Return codes: 1 means only plan type 1 can still be served, 2 means only plan type
            // 2, 0 means no restriction. Indices 0 and 1 require num_c >= 2.
            if (num_pat_of_type_c_that_can_be_served_at_current_time[0] > 0 && num_pat_of_type_c_that_can_be_served_at_current_time[1] == 0)
            {
                impose_too_many = 1;
            }
            if (num_pat_of_type_c_that_can_be_served_at_current_time[1] > 0 && num_pat_of_type_c_that_can_be_served_at_current_time[0] == 0)
            {
                impose_too_many = 2;
            }

            double num_pat_of_cpa_type = 0;

            for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                num_pat_of_cpa_type = Math.Round(num_pat_of_cpa_type + num_pat_of_type_c_that_can_be_served_at_current_time[c_iter],8);

            // -1 overrides 1 and 2: total servable patients are fewer than the patients still to
            // enter.
            if (num_pat_of_cpa_type < Num_Remaining_Entering_Patients)
            {
                impose_too_many = -1;
            }

            return impose_too_many;

        }//Decide_Imposition end method
        //..................
        //..................
        public double Decide_Imposed_Firing(DATA data, CapGrouping curr_cg)
        {
            double Firing = 0;
            // This is the period in which a firing decided now takes effect, as a 0-based index:
            // current period plus lead time, minus one. If it is past the horizon, no firing is
            // possible and 0 is returned.
            int curr_t_plus_one_dash = curr_cg.Period - 1 + data.std_LT_rg;

            if (curr_t_plus_one_dash < data.num_t_sim)
            {

                //initialize capacity variables
                double unutilized_cap = 0;
                // The capacity requirement coefficient is fixed at 1 here. The efficiency gain of
                // the future period is not applied.
                double cr_coefficient = 1;
                double required_standard_cr = 0;
                double product_of_crs_truncated = 0;


                //for each patient type, 
                int[] num_pat_of_type_c_that_can_be_served_if_no_firing_at_current_time = new int[data.num_c];

                //accumulate available capacity of  all resource groups, not settiling for any type

                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                {
                    //accumulate available capacity for c_iter

                    num_pat_of_type_c_that_can_be_served_if_no_firing_at_current_time[c_iter] = 0;

                    foreach (Institution curr_ins in Ins_List)
                    {
                        //skip evaluations of the cpa instance that is same institution as curr cg
                        if (curr_ins == curr_cg.the_ins && c_iter == curr_cg.CPA_Type - 1) { }
                        else
                        {
                            unutilized_cap = 0;

                            int ig_iter = curr_ins.IG_Type - 1;
                            required_standard_cr = data.std_cr_c[c_iter];

                            product_of_crs_truncated = cr_coefficient * required_standard_cr;

                            //accumulate all res grp's available capacity for patient type c_iter
                            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                            {
                                double total_cap_truncated = Math.Round(curr_ins.CapGrouping_array_t_c_rg_cg[curr_t_plus_one_dash, c_iter, rg_iter, 0]._Total_Cap, 8);
                                unutilized_cap += total_cap_truncated;

                            }
                            // Whole patients only. Example: capacity 7 with requirement 2 serves
                            // 3.
                            num_pat_of_type_c_that_can_be_served_if_no_firing_at_current_time[c_iter] = num_pat_of_type_c_that_can_be_served_if_no_firing_at_current_time[c_iter] + (int)(Math.Floor(Math.Round(unutilized_cap,8)/product_of_crs_truncated));

                        }//end else
                    }//end foreach ins

                }//end for c_iter


                int temp_t_plus_one_dash_pat = 0;
                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                    temp_t_plus_one_dash_pat += num_pat_of_type_c_that_can_be_served_if_no_firing_at_current_time[c_iter];


                double unutilized_cap_for_curr_cg = -1;

                // When the rest of the market already covers all patients, the grouping's whole
                // total capacity at the effect period can be fired.
                if (data.tot_p_agents - temp_t_plus_one_dash_pat < data.epsilon)//no patients remaining
                {
                    //accumulate available capacity of curr cg

                    double unutilized_cap_for_curr_cg_trunc = 0;

                    //accumulate all res grp's available capacity for patient type c_i of curr ins
                    for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    {
                        double total_cap_truncated = Math.Round(curr_cg.the_ins.CapGrouping_array_t_c_rg_cg[curr_t_plus_one_dash, curr_cg.CPA_Type - 1, rg_iter, 0]._Total_Cap, 8);

                        unutilized_cap_for_curr_cg_trunc += total_cap_truncated;

                    }
                    unutilized_cap_for_curr_cg = unutilized_cap_for_curr_cg_trunc;
                }
                else//there are patients remaining
                {

                    int remaining_pat = data.tot_p_agents - temp_t_plus_one_dash_pat;

                    required_standard_cr = data.std_cr_c[curr_cg.CPA_Type - 1];

                    product_of_crs_truncated = cr_coefficient * required_standard_cr;

                    // Capacity this grouping still needs for the patients nobody else can take.
                    // Example: own capacity 10, 3 remaining patients, requirement 2 gives 10 - 6 =
                    // a firing of 4.
                    double remaining_pat_product_of_crs_truncated = Math.Round(remaining_pat * product_of_crs_truncated,8);

                    //accumulate available capacity of curr cg
                    double unutilized_cap_for_curr_cg_trunc = 0;

                    //accumulate all res grp's available capacity for patient type c_i of curr ins
                    for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    {
                        double temp = Math.Round(curr_cg.the_ins.CapGrouping_array_t_c_rg_cg[curr_t_plus_one_dash, curr_cg.CPA_Type - 1, rg_iter, 0]._Total_Cap, 8);

                        unutilized_cap_for_curr_cg_trunc += temp; //unutilized cap on real cg is number of patients times the product of all crs

                    }

                    // If the need exceeds capacity by more than epsilon, the result stays at its
                    // initial -1 and the error flag is set below. Results within ±epsilon are
                    // snapped to 0.
                    if (unutilized_cap_for_curr_cg_trunc - remaining_pat_product_of_crs_truncated > -1 * (data.epsilon))
                        unutilized_cap_for_curr_cg = Math.Round(unutilized_cap_for_curr_cg_trunc - remaining_pat_product_of_crs_truncated,8);

                    if (unutilized_cap_for_curr_cg > (-1) * data.epsilon && unutilized_cap_for_curr_cg < data.epsilon)
                        unutilized_cap_for_curr_cg = 0;

                }

                Firing = unutilized_cap_for_curr_cg;

                if (Firing < 0)
                {
                    //For debugging
                    error = true;
                }

                return Firing;
            }//end if curr_t_plus_one_dash < num_t_sim

            else
            {   //cannot fire any longer
                return 0;
            }


        }//Decide_Firing end method
        //..................
        //..................
        public CarePlanAlt[] Determine_Ordered_CPAs_List(Patient pat, int curr_period, DATA data, Random random_number)
        {

            CarePlanAlt[] ordered_cpa = new CarePlanAlt[pat.Alt_CP_List.Count()];

            //initial unordered cpa list
            List<CarePlanAlt> unordered_cpa_list = Shuffle_Care_Plan_List(random_number, pat.Alt_CP_List);

            //for each cpa in unordered list
            foreach (CarePlanAlt curr_cpa in unordered_cpa_list)
            {

                int PG = curr_cpa.the_pat.PG_Type - 1;
                int IG = curr_cpa.the_ins.IG_Type - 1;
                int CPA = curr_cpa.CPA_Type - 1;
                //track current best_rg and current max_utility values

                int current_best_rg = -1;
                // The starting value -1 assumes normalized utilities are at least -1. The plan
                // keeps its best value over all resource groups.
                double current_max_normalized_patient_unconstrained_utility = -1;
                double unconstrained_unit_cap_flow_utility = -1;
                double unconstrained_normalized_unit_cap_flow_utility = -1;

                for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                {
                    int COMP = Res_Competition_Levels_rg_t[rg_iter, curr_period - 1];

                    unconstrained_unit_cap_flow_utility = Math.Round(data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", PG, IG, rg_iter, CPA, COMP, data, curr_period),8);

                    unconstrained_normalized_unit_cap_flow_utility = Math.Round(data.Normalize_Unit_Utilities(data, unconstrained_unit_cap_flow_utility, "patient"),8);

                    if (unconstrained_normalized_unit_cap_flow_utility > current_max_normalized_patient_unconstrained_utility)
                    {
                        current_max_normalized_patient_unconstrained_utility = unconstrained_normalized_unit_cap_flow_utility;
                    }//end if
                }//end for rg_iter

                //initializing unconstrained utility and feasibility
                curr_cpa.Unconstrained_Utility_Gain = current_max_normalized_patient_unconstrained_utility;

                for (int OrderIterator = 0; OrderIterator < pat.Alt_CP_List.Count(); OrderIterator++)
                {

                    if (ordered_cpa[OrderIterator] != null)//space for list item is not empty
                    {
                        // >= puts a later item ahead of an equal one. The input was shuffled, so
                        // ties end up in random order. Items below are shifted down one slot; the
                        // last slot is overwritten but is still empty while inserting.
                        if (curr_cpa.Unconstrained_Utility_Gain >= ordered_cpa[OrderIterator].Unconstrained_Utility_Gain)
                        {
                            //move alts below one rank
                            for (int SwappingIterator = pat.Alt_CP_List.Count() - 1; SwappingIterator > OrderIterator; SwappingIterator--)
                            {
                                ordered_cpa[SwappingIterator] = ordered_cpa[SwappingIterator - 1];
                            }
                            ordered_cpa[OrderIterator] = curr_cpa;
                            break;
                        }
                    }//end if
                    else
                    {
                        ordered_cpa[OrderIterator] = curr_cpa;
                        break;
                    }//end else
                }//end for OrderIterator
            }//end foreach curr_cpa

            return ordered_cpa;
        }//Determine_Ordered_CPAs_List  end method
        //..................
        //..................
        public void Create_Hiring_for_Very_First_CPA(CarePlanAlt curr_cpa, DATA data, int curr_period, Random random_number)
        {
            int pat_type = curr_cpa.the_pat.PG_Type - 1;
            int ins_type = curr_cpa.the_ins.IG_Type - 1;
            int CPA_type = curr_cpa.CPA_Type - 1;

            int res_type = -1;
            double first_max_normalized_patient_constrained_utility = -1;


            double current_max_normalized_patient_constrained_utility = -1;
            double constrained_unit_cap_flow_utility = -1;
            double constrained_normalized_unit_cap_flow_utility = -1;


            //change to first come first served, since can be empty system
            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                //continue only for feasible cpa's
                int COMP = Res_Competition_Levels_rg_t[rg_iter, curr_period - 1];
                constrained_unit_cap_flow_utility = Math.Round(data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", pat_type, ins_type, rg_iter, CPA_type, COMP, data, curr_period),8);

                constrained_normalized_unit_cap_flow_utility = Math.Round(data.Normalize_Unit_Utilities(data, constrained_unit_cap_flow_utility, "patient"),8);

                // Strict > keeps the lowest resource group index on ties.
                if (constrained_normalized_unit_cap_flow_utility > first_max_normalized_patient_constrained_utility)
                {
                    first_max_normalized_patient_constrained_utility = constrained_normalized_unit_cap_flow_utility;
                    res_type = rg_iter;

                }//end if

            }//end for rg_iter

            //For performing only firing for the temp calculation purposes, e.g. deciding first firing
                double curr_cpa_standard_cr = curr_cpa.the_cr.standard_cr;
                double CR_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_cpa.the_ins, curr_period);
                double total_required_standard_cr = ro(curr_cpa_standard_cr * CR_coefficient);

                // The hiring need is the plan's standard requirement, since multiplying by the
                // coefficient and dividing again cancels up to rounding. It is booked on the real
                // (level 1) grouping of the best resource group.
                curr_cpa.the_ins.CapGrouping_array_t_c_rg_cg[curr_period - 1, CPA_type, res_type, 0].Hiring += ro(total_required_standard_cr/CR_coefficient);
        }//Create_Hiring_for_Very_First_CPA  end method
        //..................
        //..................
        public List<CarePlanAlt> Determine_Feasible_CPAs_List(Patient pat, int curr_period, DATA data, int Imposed_CPA_Type)
        {
            List<CarePlanAlt> feasible_cp_alt_list = new List<CarePlanAlt>();

            List<CarePlanAlt> cp_alt_list = new List<CarePlanAlt>();
            // 0 allows all plan types, 1 only type 1, 2 or any other value only type 2.
            if (Imposed_CPA_Type == 0)//all
                cp_alt_list = pat.Alt_CP_List;
            else if (Imposed_CPA_Type == 1)//only one-1
                cp_alt_list = pat.Alt_CP_List.FindAll(x => x.CPA_Type == 1);
            else //only one-n
                cp_alt_list = pat.Alt_CP_List.FindAll(x => x.CPA_Type == 2);

            //initialize feasibility
            double product_of_crs_truncated = 0;
            double available_t_cap_truncated = 0;

            //for each cpa alternative
            foreach (CarePlanAlt curr_cpa in cp_alt_list)
            {
                //calculate feasibility

                double CR_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_cpa.the_ins, curr_period);
                double current_cpa_standard_cr = curr_cpa.the_cr.standard_cr;

                product_of_crs_truncated = Math.Round(current_cpa_standard_cr * CR_coefficient,8);

                available_t_cap_truncated = 0;

                double unutilized_cap = 0;
                double total_cap_grp = 0;
                double utilized_cap_grp = 0;

                for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
                {
                    total_cap_grp = Math.Round(curr_cpa.the_ins.CapGrouping_array_t_c_rg_cg[curr_period - 1, curr_cpa.CPA_Type - 1, rg_iter - 1, 0]._Total_Cap,8);
                    utilized_cap_grp = Math.Round(curr_cpa.the_ins.CapGrouping_array_t_c_rg_cg[curr_period - 1, curr_cpa.CPA_Type - 1, rg_iter - 1, 0]._Utilized_Cap,8);

                    unutilized_cap = Math.Round(unutilized_cap +(total_cap_grp - utilized_cap_grp),8);
                }

                // A plan is feasible when its scaled requirement fits in the unused capacity
                // summed over all resource groups of its own institution and plan type.
                if (product_of_crs_truncated <= unutilized_cap)
                {
                    //feasible cpa
                    feasible_cp_alt_list.Add(curr_cpa);
                }
                else
                {
                    //infeasible cpa
                }//on to the next cpa

            }//end for foreach cpa

            //if feasible list is empty
            if (feasible_cp_alt_list.Count() == 0)
            {
                // Callers receive null, not an empty list, when nothing is feasible.
                feasible_cp_alt_list = null;
            }

            return feasible_cp_alt_list;

        }//Determine_Feasible_CPAs_List  end method
        //..................
        //..................

        public int Check_Imposition_and_Feasibility_of_CPA(CarePlanAlt curr_cpa, DATA data, int curr_period, Random random_number, int Imposed_CPA_Type)
        {
            // Return codes: 1 means excluded by the imposed type, 2 means infeasible, 3 means
            // feasible. The feasibility test matches Determine_Feasible_CPAs_List.
            if (Imposed_CPA_Type == 1 && curr_cpa.CPA_Type != 1)
            {
                //it is not one-t
                return 1;
            }
            else if (Imposed_CPA_Type == 2 && curr_cpa.CPA_Type != 2)
            {
                //it is not one-n
                return 1; //go to the next one
            }
            else
            {
                //calculate feasibility
                double CR_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_cpa.the_ins, curr_period);
                double current_cpa_standard_cr = curr_cpa.the_cr.standard_cr;

                double product_of_crs_truncated = ro(current_cpa_standard_cr * CR_coefficient);

                double available_t_cap = 0;
                double total_cap_grp = 0;
                double utilized_cap_grp = 0;
                for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
                {
                    total_cap_grp = ro(curr_cpa.the_ins.CapGrouping_array_t_c_rg_cg[curr_period - 1, curr_cpa.CPA_Type - 1, rg_iter - 1, 0]._Total_Cap);
                    utilized_cap_grp = ro(curr_cpa.the_ins.CapGrouping_array_t_c_rg_cg[curr_period - 1, curr_cpa.CPA_Type - 1, rg_iter - 1, 0]._Utilized_Cap);

                    available_t_cap = ro(available_t_cap + (total_cap_grp - utilized_cap_grp));

                }

                if (product_of_crs_truncated > available_t_cap) return 2; //infeasible cpa
                else return 3; //feasible cpa
            }
        }//Check_Imposition_and_Feasibility_of_CPA end method
        //..................
        //..................
        public void Care_Plan_Selection_and_Update_Efficiency_Levels(CarePlanAlt best_cpa, DATA data, int curr_period)
        {
            //Selections

            //flag the selection
            best_cpa.Selection = true;

            //Assign the selected CPA to the patient's selected_cpa attribute
            best_cpa.the_pat.selected_cpa = best_cpa;


            //Record selection level and update market information being monitored
            Selecting_Entering_Patients_ig_c_t[best_cpa.the_ins.IG_Type - 1, best_cpa.CPA_Type -1, curr_period - 1] += 1;
            int t = curr_period - 1;

            //a) Update the efficiency gains: seen by BOTH institutions and patients
            //notice that no consideration to waiting list/blocks/cap_groupings... assumption: atemporal blocking formed

            int ig_iter = best_cpa.the_ins.IG_Type - 1;
            double num_patients_selecting_ins_ig_truncated = 0;

            for (int c_iter = 0; c_iter < data.num_c; c_iter++)
            {
                num_patients_selecting_ins_ig_truncated += Selecting_Entering_Patients_ig_c_t[ig_iter, c_iter, t];
            }//end for c_iter

                //after number of patients choosing this institution group is calculated,
                //the following calculations follow quantization and levelling
            double market_share_ig_truncated = ro(num_patients_selecting_ins_ig_truncated / data.tot_p_agents);

            //^find the corresponding efficiency gain level - quantization is done in the function ran here
            int initial_ig_eff_gain_level = Ins_Efficiency_Gains_Levels_ig_t[ig_iter, t];

            Ins_Efficiency_Gains_Levels_ig_t[ig_iter, t] = data.Calculate_Efficiency_Gain_Level(data, market_share_ig_truncated, t);

            int updated_ig_eff_gain_level = Ins_Efficiency_Gains_Levels_ig_t[ig_iter, t];

            //check whether exceeds threshold that impacts constraint utilization rate

            if (updated_ig_eff_gain_level > initial_ig_eff_gain_level)
                Correct_Capacity_Transfers_Allocations_and_Hiring_Firing_Decisions_by_Efficiency_Gain(data, ig_iter, curr_period, updated_ig_eff_gain_level, initial_ig_eff_gain_level);

        }//Care_Plan_Selection_and_Update_Efficiency_Levels end method
        //..................
        //..................

        public void Capacity_Allocation_for_Real_and_Hiring_Firing(CarePlanAlt best_cpa, DATA data, int curr_period, Random random_number)
        {
            //initialize feasible cg list
            List<CapGrouping> feasible_cg_list = new List<CapGrouping>();

            //for each cap grouping of the selected cpa type at current period
            int t = curr_period - 1;
            int cpa_type = best_cpa.CPA_Type - 1;
            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                CapGrouping curr_cg = best_cpa.the_ins.CapGrouping_array_t_c_rg_cg[t, cpa_type, rg_iter, 0];

                // Only groupings with unused capacity above epsilon take part, so every slot in
                // the ordered array below is filled.
                if ((curr_cg._Total_Cap - curr_cg._Utilized_Cap) > data.epsilon)
                {
                    feasible_cg_list.Add(curr_cg);
                }
            }

            //shuffle
            List<CapGrouping> shuffled_list = new List<CapGrouping>();
            shuffled_list = Shuffle_CapGrouping_List(random_number, feasible_cg_list, shuffled_list);

            int cap_group_count = shuffled_list.Count();

            //create an array of cg's ordered with respect to utility values from highest to lowest
            CapGrouping[] ordered_feasible_cg_list = new CapGrouping[cap_group_count];

            CapReq curr_cr = best_cpa.the_cr;
            CapGrouping best_cg = curr_cr.the_cg;

            //determine the utility value of each feasible cg based on selection 
            //or decide the order to distribute the cap we have to this cpa
            foreach (CapGrouping curr_cg in shuffled_list)
            {
                //For patient
                int PG = best_cpa.the_pat.PG_Type - 1;
                int IG = curr_cg.the_ins.IG_Type - 1;
                int rg_iter = curr_cg.CG_Type - 1;
                int CPA = curr_cg.CPA_Type - 1;
                int COMP = Res_Competition_Levels_rg_t[rg_iter, curr_period - 1];

                double unit_flow_util_patient_trunc = Math.Round(data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", PG, IG, rg_iter, CPA, COMP, data, curr_period),8);
                double normalized_unit_flow_util_patient_trunc = Math.Round(data.Normalize_Unit_Utilities(data,unit_flow_util_patient_trunc,"patient"),8);

                curr_cg._Utility_Value_for_Pat = normalized_unit_flow_util_patient_trunc;


                //For institution
                double unit_flow_util_ins_trunc = Math.Round(data.Calculate_Institutions_Unit_Cap_Flow_Utility("Sim", PG, IG, rg_iter, CPA, COMP, data, curr_period),8);
                double normalized_unit_flow_util_ins_trunc = Math.Round(data.Normalize_Unit_Utilities(data, unit_flow_util_ins_trunc, "institution"), 8);

                curr_cg._Utility_Value_for_Ins = normalized_unit_flow_util_ins_trunc;

                //Then assign its order among all utility valued cg's
                for (int order = 0; order < cap_group_count; order++)
                {
                    //if this spot already has a utility value
                    if (ordered_feasible_cg_list[order] != null)
                    {
                       //Comparisons will be done over patients first, then institutions

                        //change rest of the list
                        if (normalized_unit_flow_util_patient_trunc> ordered_feasible_cg_list[order]._Utility_Value_for_Pat)
                        {
                            //move below one rank
                            for (int backwards_Iterator = cap_group_count - 1; backwards_Iterator > order; backwards_Iterator--)
                                ordered_feasible_cg_list[backwards_Iterator] = ordered_feasible_cg_list[backwards_Iterator - 1];

                            ordered_feasible_cg_list[order] = curr_cg;

                            //move to the next cg
                            break;
                        }
                        //when there is equality for patients compare over institutions
                        if (normalized_unit_flow_util_patient_trunc == ordered_feasible_cg_list[order]._Utility_Value_for_Pat)
                        {
                            if (normalized_unit_flow_util_ins_trunc >= ordered_feasible_cg_list[order]._Utility_Value_for_Ins)
                            {
                                //move below one rank
                                for (int backwards_Iterator = cap_group_count - 1; backwards_Iterator > order; backwards_Iterator--)
                                    ordered_feasible_cg_list[backwards_Iterator] = ordered_feasible_cg_list[backwards_Iterator - 1];

                                ordered_feasible_cg_list[order] = curr_cg;

                                //move to the next cg
                                break;

                            }
                            else
                            {
                                //move on to next spot
                            }//end else
                        }
                        else
                        {
                            //move on to the next spot
                        }
                    }
                    else
                    {
                        //this is the first free spot
                        ordered_feasible_cg_list[order] = curr_cg;

                        //move to the next cg
                        break;

                    }

                }//end for order
            }//end foreach curr_cg

            //distributing the cap to cgs that need cap starting from the most valuable
            double standard_cr = best_cpa.the_cr.standard_cr;
            double CR_coefficient = Return_Current_Cap_Req_Coefficient(data, best_cpa.the_ins, curr_period);
            double total_standard_cr = Math.Round(standard_cr * CR_coefficient, 8);

            double unit_cr_util_sum = 0;

            double temp_unutilized_cap = 0;

            //distribute cap and create transfers
            foreach (CapGrouping res_cg in ordered_feasible_cg_list)
            {
                temp_unutilized_cap = Math.Round(res_cg._Total_Cap - res_cg._Utilized_Cap,8);

                // Capacity is taken greedily from the most valuable grouping down, until the
                // requirement is covered.
                if (total_standard_cr > data.epsilon)
                {
                    if (temp_unutilized_cap >= total_standard_cr)
                    {
                        Transfer curr_transfer = new Transfer(res_cg, best_cg, null, curr_period);
                        CapAlloc curr_alloc = new CapAlloc(curr_transfer, best_cg, curr_cr, curr_period);

                        //creating links between related arrangements 
                        curr_transfer.the_ca = curr_alloc;

                        //assigning attributes
                        curr_alloc.Capacity = total_standard_cr;
                        curr_transfer.Capacity = total_standard_cr;

                        //updating utilized cap for the inst
                        res_cg._Utilized_Cap += Math.Round(total_standard_cr, 8);

                        //updating utility ammount
                        unit_cr_util_sum += Math.Round(res_cg._Utility_Value_for_Pat * total_standard_cr, 8);

                        //adjusting the hiring capacity of institution
                        if (res_cg != ordered_feasible_cg_list[0] && res_cg._Utility_Value_for_Pat < ordered_feasible_cg_list[0]._Utility_Value_for_Pat)
                        {
                            ordered_feasible_cg_list[0].Hiring += Math.Round(total_standard_cr / CR_coefficient, 8);
                            //this creates a trigger for further hiring in balancing function to the most valuable cg
                        }

                        //discard the delta capacity requirement
                        total_standard_cr = 0;

                        // The requirement is fully covered, so later groupings are not touched.
                        break;
                    }
                    else if(temp_unutilized_cap>data.epsilon)
                    {
                        Transfer curr_transfer = new Transfer(res_cg, best_cg, null, curr_period);
                        CapAlloc curr_alloc = new CapAlloc(curr_transfer, best_cg, curr_cr, curr_period);

                        //link each other
                        curr_transfer.the_ca = curr_alloc;

                        //assigning attributes
                        curr_alloc.Capacity = temp_unutilized_cap;
                        curr_transfer.Capacity = temp_unutilized_cap;

                        //updating utilized cap for the inst
                        res_cg._Utilized_Cap += Math.Round(temp_unutilized_cap, 8);

                        //updating utility ammount
                        unit_cr_util_sum += Math.Round(res_cg._Utility_Value_for_Pat * temp_unutilized_cap, 8);

                        //adjusting the hiring capacity of institution
                        if (res_cg != ordered_feasible_cg_list[0] && res_cg._Utility_Value_for_Pat < ordered_feasible_cg_list[0]._Utility_Value_for_Pat)
                        {
                            ordered_feasible_cg_list[0].Hiring += Math.Round(temp_unutilized_cap / CR_coefficient, 8);
                            //this creates a trigger for further hiring in balancing function to the most valuable cg
                        }

                        //discard the delta capacity requirement
                        total_standard_cr -= temp_unutilized_cap;

                        //go to check the next res_cg


                    }
                    else
                    {
                        //move on to next one, do not update utilized cap, 
                        //do not add to utility ammount
                        //do not create transfers, alloc, dest
                    }

                }
                else //avoid numerical problems by skipping if current demand is zero
                {
                    //exit the transfer cycle
                    break;
                }

            }//end foreach res_cg

            feasible_cg_list = null;
            shuffled_list = null;
            ordered_feasible_cg_list = null;

            //recreate standard_cr since they were lost in previous steps
            standard_cr = best_cpa.the_cr.standard_cr;
            CR_coefficient = Return_Current_Cap_Req_Coefficient(data, best_cpa.the_ins, curr_period);
       
            //subtract objective function to realized utility gain
            best_cpa.Realized_Utility_Gain = unit_cr_util_sum / (standard_cr * CR_coefficient);

        }//Capacity_Allocation_for_Real_and_Hiring_Firing end method
        //..................
        //..................
        public void Even_Out_Buffer_and_Correct_Hiring_Firing(DATA data, CapGrouping curr_cg, int sim_period)
        {

            //Utilize: Correct the Trigger Level Problem/Balance Out
            //a) use trigger from hiring to decide whether firing is needed

            double h_f = curr_cg.Hiring - curr_cg.Firing;
            // The net position is positive for hiring and negative for firing. The intermediate
            // values are kept on the grouping so each correction step can be inspected.
            curr_cg.initial_h_f = h_f;

            double temp_total_cap = curr_cg._Total_Cap;
            double temp_utilized_cap = curr_cg._Utilized_Cap;

            double temp_buffer_cap = 0;

            double temp_unutilized_cap = 0;
            double temp_overutilized_cap = 0;

            //FOR NOW, ASSUMING THAT BUFFER IS ONLY AVAILABLE FOR CAPACITY
            //AND PATIENTS RECEIVING CARE IN BUFFER EXIST

            if (temp_total_cap - (temp_utilized_cap + h_f + temp_buffer_cap) > data.epsilon)
            {
                temp_unutilized_cap = temp_total_cap - (temp_utilized_cap + h_f + temp_buffer_cap);
            }
            else if (temp_total_cap - (temp_utilized_cap + h_f + temp_buffer_cap) < -1 * data.epsilon)
            {
                temp_overutilized_cap = temp_utilized_cap + h_f + temp_buffer_cap - temp_total_cap;//forward looking statement
            }
            // Differences within ±epsilon leave both values at zero, so h_f becomes 0.
            h_f = temp_overutilized_cap - temp_unutilized_cap;

            curr_cg.after_buffer_h_f = h_f;

            //then, correct further by subtracting hiring and firing decisions recorded in pre periods that are still in effect

            if (data.std_LT_rg >= 2)//only if necessary
            {
                // Find returns null when there is no previous period.
                // Correct_For_Previous_Hiring_Firing then returns the position unchanged.
                CapGrouping prev_cg = curr_cg.the_ins.CapGrouping_list.Find(x => x.Period == sim_period - 1 && x.CPA_Type == curr_cg.CPA_Type && x.CG_Type == curr_cg.CG_Type && x.CG_Level == 1);

                h_f = Correct_For_Previous_Hiring_Firing(data, h_f, prev_cg);

            }//end if

            curr_cg.corrected_h_f = h_f;

            // Hiring and Firing are reset first, so at most one of them is non-zero. Values within
            // ±epsilon leave both at zero.
            curr_cg.Hiring = 0;
            curr_cg.Firing = 0;
            //then record the net position as hiring or firing
            if (h_f > data.epsilon)
            {
                curr_cg.Hiring = h_f;
            }
            else if (h_f < -1 * data.epsilon)
            {
                curr_cg.Firing = (-1) * h_f;
            }

        }//Even_Out_Buffer_and_Correct_Hiring_Firing  end method
        //..................
        //..................

        public double Correct_For_Previous_Hiring_Firing(DATA data, double h_f_position, CapGrouping prev_cg)
        {

            // A position within ±epsilon counts as zero and is returned unchanged, so tiny
            // rounding leftovers never consume an earlier decision.
            if (h_f_position > -1 * data.epsilon && h_f_position < data.epsilon)
                return h_f_position;//no need

            if (prev_cg != null) //do not need for the first time interval, i.e. period == 1
            {
                // The net decision of the previous period is still in effect when the lead time is
                // two periods or more. The current need is reduced by it so the same capacity
                // change is not ordered twice.
                double net_previous_change = Math.Round(prev_cg.Hiring - prev_cg.Firing,8);

                if(net_previous_change<-1*data.epsilon || net_previous_change>data.epsilon)
                {
                    if (net_previous_change > data.epsilon && h_f_position > data.epsilon)//both are hiring
                    {
                        // Both hiring. Only the part above the earlier hiring is kept, never below
                        // zero. Example: earlier +3, now +5 gives +2; now +2 gives 0.
                        if (h_f_position > net_previous_change)
                        {
                            h_f_position -= net_previous_change;

                            return h_f_position;

                        }
                        else
                        {
                            h_f_position = 0;

                            return h_f_position;
                        }
                    }

                    else if (net_previous_change < -1*data.epsilon && h_f_position < -1*data.epsilon)//both are firing
                    {
                        // Both firing, so the values are negative. "Greater" means a smaller
                        // firing. Example: earlier -3, now -2 gives 0; now -5 gives -2.
                        if (h_f_position > net_previous_change)
                        {
                            h_f_position = 0;

                            return h_f_position;
                        }
                        else
                        {
                            h_f_position -= net_previous_change;

                            return h_f_position;
                        }
                    }
                    else if (net_previous_change < -1*data.epsilon && h_f_position > data.epsilon)//previously firing, now hiring
                    {
                        //always cancel out
                        h_f_position -= net_previous_change;

                        return h_f_position;
                    }
                    else if (net_previous_change > data.epsilon && h_f_position < -1*data.epsilon)//previously hiring, now firing
                    {
                        //always cancel out
                        h_f_position -= net_previous_change;

                        return h_f_position;
                    }
                    else return h_f_position;
                }//end if altered net change

            }// end if prev_cg!=null
            else
                return h_f_position;//end else if

            return h_f_position;

        }//Correct_For_Previous_Hiring_Firing end method
        //..................
        //..................

        //Determine_Resource_Contracts_Calculate_Ratios_and_Resource_Competition_Levels_for_Next_Period
        public void Determine_Resource_Contracts_Calculate_Ratios_and_Resource_Competition_Levels_for_Next_Period(DATA data, int curr_period)
        {
            //updation of resource availability and competition level next period

            //occurs before patient selection at sim timer=0 in order to calculate future patient utility for rarely 
            //contracting institutions on which level of competition they wish to enter

            for (int rg_iter = 1; rg_iter <= data.num_rg; rg_iter++)
            {
                // Aggregates for the next period are written at index curr_period, which is the
                // next period's 0-based index. The last period has no next period and is skipped.
                if (curr_period < data.num_t_sim)
                //last period is not informed for future availability
                {
                    this.Contracted_Resource_Capacity_rg_t[rg_iter - 1, curr_period] = 0;
                    this.Available_Resource_Capacity_rg_t[rg_iter - 1, curr_period] = 0;

                    foreach (Resource curr_res in this.Res_List.FindAll(x => x.RG_Type == rg_iter))
                    {
                        this.Contracted_Resource_Capacity_rg_t[rg_iter - 1, curr_period] += curr_res.Contracted_Res_Capacity_t[curr_period];
                        this.Available_Resource_Capacity_rg_t[rg_iter - 1, curr_period] += curr_res.Available_Timely_Res_Capacity_t[curr_period];
                    }

                    //some agents will craete contracts that start at +1 time interval and end at +1+data.ESCF_LT, which might 
                    //be higher than data.num_t_sim

                }//end if curr_period,i.e. t

            }//end for all rgs

            double max_utilization_rate_rg;

            int t = curr_period - 1;

            for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
            {
                // The ratio below divides by this sum. With doubles, zero gives NaN or Infinity,
                // not an exception.
                if (this.Available_Resource_Capacity_rg_t[rg_iter, t] == 0)
                {
                    //no available capacity for the utilization rate
                    error = true;
                }

                //next curr_res level is calculated..

                if (t + 1 < data.num_t_sim)
                {
                    // The level for the next period is set from this period's contracted share of
                    // available capacity. Example: 30 contracted of 40 available gives 0.75.
                    max_utilization_rate_rg = Math.Round(this.Contracted_Resource_Capacity_rg_t[rg_iter, t] / this.Available_Resource_Capacity_rg_t[rg_iter, t],8);

                    this.Res_Competition_Levels_rg_t[rg_iter, t + 1] = data.Calculate_Competition_Level(data, max_utilization_rate_rg, t);
                }
            }

        }//all rgs

        //..................
        //..................
        public void Correct_Capacity_Transfers_Allocations_and_Hiring_Firing_Decisions_by_Efficiency_Gain(DATA data, int ig_iter, int curr_period, int updated_eff_gain_level, int initial_eff_gain_level)
        {
            //upon an event that alters the efficiency gain level of an institution
            //the arrangements made in the same time period to hire extra patients will be altered.


            double efficiency_gain_level_updated = data.Cap_Req_Coeff_Fn_j[updated_eff_gain_level, 2];
            double efficiency_gain_level_initial = data.Cap_Req_Coeff_Fn_j[initial_eff_gain_level, 2];

            // Transfers of the current period are rescaled to the new requirement coefficient.
            // Example: coefficient 1.0 becoming 0.9 turns a transfer of 2 into 1.8 and frees 0.2
            // of utilized capacity.
            double coef = Math.Round(efficiency_gain_level_updated / efficiency_gain_level_initial, 8);

            foreach (Institution ins in Ins_List.FindAll(x => x.IG_Type-1 == ig_iter))
            {
                int t = curr_period - 1;
                int cg_level = 1; // alter only real

                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                {
                    for (int rg_iter = 0; rg_iter < data.num_rg; rg_iter++)
                    {
                        //alter  transfers

                        CapGrouping curr_cg = ins.CapGrouping_array_t_c_rg_cg[t, c_iter, rg_iter, cg_level - 1];

                        // Only level 1 (real) groupings of the current period are changed. Each
                        // transfer and its allocation keep the same capacity.
                        foreach (Transfer curr_t in curr_cg.out_transfers_list)
                        {
                            //update transfers
                            double prev_trans_cap = curr_t.Capacity;

                            double upd_trans_cap = Math.Round(coef * prev_trans_cap, 8);

                            curr_t.Capacity = upd_trans_cap;
                            curr_t.the_ca.Capacity = upd_trans_cap;

                            //adjust utilized cap
                            curr_cg._Utilized_Cap = curr_cg._Utilized_Cap - (prev_trans_cap - upd_trans_cap);

                        }

                    }
                }
            }

        }//Correct_Capacity_Transfers_Allocations_and_Hiring_Firing_Decisions_by_Efficiency_Gain end method
        //..................
        //..................

        public List<Patient> Shuffle_Entering_Patients(Random random_number, List<Patient> Initial_List)
        {
            List<Patient> shuffled_list = new List<Patient>();
            Patient[] initial_vector = new Patient[Initial_List.Count()];
            int counter = 0;
            foreach (Patient curr_item in Initial_List)
            {
                initial_vector[counter] = curr_item;
                counter += 1;
            }
            int n = Initial_List.Count();
            while (n > 1)
            {
                int k = random_number.Next(0, n);
                // Fisher–Yates shuffle. Random.Next(0, n) excludes n, so k falls in [0, n-1] and
                // the element swapped into slot n is final. One or zero items are returned in the
                // same order.
                Patient temp = initial_vector[--n];
                initial_vector[n] = initial_vector[k];
                initial_vector[k] = temp;
            }

            for (int j = 0; j < initial_vector.Length; j++)
                shuffled_list.Add(initial_vector[j]);


            return shuffled_list;
        }//Shuffle_List end method
        //..................
        //..................
        public List<Resource> Shuffle_Resources(Random random_number, List<Resource> Initial_List, List<Resource> Shuffled_List)
        {
            Resource[] initial_vector = new Resource[Initial_List.Count()];
            int counter = 0;
            foreach (Resource curr_item in Initial_List)
            {
                initial_vector[counter] = curr_item;
                counter += 1;
            }
            int n = Initial_List.Count();
            while (n > 1)
            {
                int k = random_number.Next(0, n);
                // The same Fisher–Yates step. The output is appended to the caller's
                // Shuffled_List, which must be empty beforehand or the result holds extra items.
                Resource temp = initial_vector[--n];
                initial_vector[n] = initial_vector[k];
                initial_vector[k] = temp;
            }

            for (int j = 0; j < initial_vector.Length; j++)
                Shuffled_List.Add(initial_vector[j]);


            return Shuffled_List;
        }//Shuffle_List end method
        //..................
        //..................
        public List<CarePlanAlt> Shuffle_Care_Plan_List(Random random_number, List<CarePlanAlt> Initial_Care_Plan_List)
        {
            List<CarePlanAlt> shuffled_list = new List<CarePlanAlt>();
            CarePlanAlt[] cp_list_vector = new CarePlanAlt[Initial_Care_Plan_List.Count()];
            int counter = 0;
            foreach (CarePlanAlt curr_cp in Initial_Care_Plan_List)
            {
                cp_list_vector[counter] = curr_cp;
                counter += 1;
            }
            int n = Initial_Care_Plan_List.Count();
            while (n > 1)
            {
                // The same Fisher–Yates step. This variant returns a new list, so the input list
                // keeps its order.
                int k = random_number.Next(0, n);
                CarePlanAlt temp = cp_list_vector[--n];
                cp_list_vector[n] = cp_list_vector[k];
                cp_list_vector[k] = temp;
            }

            for (int j = 0; j < cp_list_vector.Length; j++)
                shuffled_list.Add(cp_list_vector[j]);


            return shuffled_list;
        }//Shuffle_List end method
        //..................
        //..................
        public List<CapGrouping> Shuffle_CapGrouping_List(Random random_number, List<CapGrouping> Initial_CapGrouping_List, List<CapGrouping> Shuffled_CapGrouping_List)
        {
            CapGrouping[] cap_grp_list_vector = new CapGrouping[Initial_CapGrouping_List.Count()];
            int counter = 0;
            foreach (CapGrouping curr_cg in Initial_CapGrouping_List)
            {
                cap_grp_list_vector[counter] = curr_cg;
                counter += 1;
            }
            int n = Initial_CapGrouping_List.Count();
            while (n > 1)
            {
                // The same Fisher–Yates step as Shuffle_Entering_Patients. The result is appended
                // to Shuffled_CapGrouping_List and that list is not cleared, so callers pass an
                // empty list or one they cleared themselves.
                int k = random_number.Next(0, n);
                CapGrouping temp = cap_grp_list_vector[--n];
                cap_grp_list_vector[n] = cap_grp_list_vector[k];
                cap_grp_list_vector[k] = temp;
            }

            for (int j = 0; j < cap_grp_list_vector.Length; j++)
                Shuffled_CapGrouping_List.Add(cap_grp_list_vector[j]);


            return Shuffled_CapGrouping_List;
        }//Shuffle_CapGrouping_List end method

        //..................
        //..................

        public List<ContractedCap> Shuffle_ContractedCap_List(Random random_number, List<ContractedCap> Initial_List, List<ContractedCap> Shuffled_List)
        {
            ContractedCap[] initial_vector = new ContractedCap[Initial_List.Count()];
            int counter = 0;
            foreach (ContractedCap curr_item in Initial_List)
            {
                initial_vector[counter] = curr_item;
                counter += 1;
            }
            int n = Initial_List.Count();
            while (n > 1)
            {
                // The same Fisher–Yates step. Items are appended to the given Shuffled_List.
                int k = random_number.Next(0, n);
                ContractedCap temp = initial_vector[--n];
                initial_vector[n] = initial_vector[k];
                initial_vector[k] = temp;
            }

            for (int j = 0; j < initial_vector.Length; j++)
                Shuffled_List.Add(initial_vector[j]);


            return Shuffled_List;
        }//Shuffle_ContractedCap end method

        //..................
        //..................
        public double Return_Current_Cap_Req_Coefficient(DATA data, Institution ins, int curr_period)
        {
            int IG = ins.IG_Type - 1;
            int t = curr_period - 1;

            int ig_eff_level = Ins_Efficiency_Gains_Levels_ig_t[IG, t];


            // Column 2 of the coefficient table holds the coefficient for the group's current
            // efficiency gain level.
            double CR_coefficient = data.Cap_Req_Coeff_Fn_j[ig_eff_level, (2)];

            return CR_coefficient;

        }//Return_Current_Cap_Req_Coefficient end method
        //..................
        //..................
        public double Return_Current_Competition_Level(DATA data, Resource res, int curr_period)
        {
            int RG_type = res.RG_Type - 1;
            int t = curr_period - 1;

            int competition_level = Res_Competition_Levels_rg_t[RG_type, t];

            // Column 2 of the competition table holds the value for the group's current
            // competition level.
            double curr_resource_competition_level = data.Res_Comp_Fn_l[competition_level, (2)];

            return curr_resource_competition_level;

        }//Return_Current_Competition_Level end method
        //..................
        //..................

        public void Create_Objective_Reporter_Line(DATA data, int period)
        {

        }//Create_Reporter_Line end method

        public void Create_Capacity_Flows_Reporter_Line(DATA data, int period)
        {

        }//Create_Reporter_Line end method

        public void Create_Simulation_Analysis_Reporter_Line(DATA data, int period)
        {

        }//Create_Reporter_Line end method

    }//end simsystem class
}//end namespace
