/*
 * Drives CPLEX models built through OPT_MODEL: one central model, and a framework of models
 * indexed by iteration k and phase m. Every model is built and solved in the same order: create
 * variables, add system and initial-contract constraints, set the objective, export, solve, record
 * results and statistics, then report. Framework models also receive
 * Add_Prev_Objective_Constraints with the array of models and the delta table. After each solve,
 * General_Reporter writes a semicolon-separated summary of every result gathered so far.
 */
using ILOG.Concert;
using ILOG.CPLEX;
using System;

namespace EvdeBakim
{
    class OPTIMIZATION
    {
        /// Indices    
        int k;
        //index that keeps track of the number of loops
        int m;



        /// Additional components
        public OPT_MODEL Central_Opt_Model;
        /// <summary>
        /// Indexed [k - 1, m - 1]; an entry stays null until its model is built, and
        /// General_Reporter checks for that.
        /// </summary>
        public OPT_MODEL[,] Opt_Framework_Array;
        /// <summary>
        /// Tolerance for each iteration and phase, filled once at the start of
        /// Optimization_Framework and passed to every framework model.
        /// </summary>
        double[,] delta;
        //[k,m]
        public INumVar[] vars;
        public INumVar[] prev_vars;
        public double[] prev_values;
        public int vars_iter;





        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="data"></param>
        public OPTIMIZATION(DATA data)
        {
            // k and m still hold their default 0 here, so the central model is built as iteration
            // 0, phase 0.
            Central_Opt_Model = new OPT_MODEL(k, m, this, data);
            Opt_Framework_Array = new OPT_MODEL[data.max_k, data.num_m];
        }





        /// <summary>
        /// Main functions
        /// </summary>
        /// <param name="problem_ID"></param>
        /// <param name="data"></param>
        /// <param name="Simulation"></param>
        public void Central_Optimization(int problem_ID, DATA data, SIMULATION Simulation)
        {
            string problem = "Central_Opt";
            // Reset so the report file is named for k 0 and m 0, even after a framework run has
            // moved these fields.
            k = 0;
            m = 0;
            Central_Opt_Model.Create_Objects_and_Variables(data);
            Central_Opt_Model.Add_System_Constraints(data, Simulation);
            Central_Opt_Model.AddConstraint_Initial_CCs(data, Simulation);
            Central_Opt_Model.Add_Central_Objective_Function(data);
            Central_Opt_Model.Export_Model_to_File(data, problem);
            Console.WriteLine("...............................................");
            Console.WriteLine("CENTRAL OPTIMIZATION PROBLEM");
            Console.WriteLine("...............................................");
            Central_Opt_Model.Solve_Model(0, 0, data, problem);
            Central_Opt_Model.Record_Objective_Value_and_Solutions(data);
            Central_Opt_Model.Calculate_and_Record_Statistics(data);
            General_Reporter(data, k, m, problem);
            Central_Opt_Model.Optimization_Reporter(data, k, m);
        }

        public void Optimization_Framework(int problem_ID, DATA data, SIMULATION Simulation)
        {
            string problem = "Opt_Framework";
            int PP_Seq = data.PP_Seq;
            int IP_Seq = data.IP_Seq;
            int RP_Seq = data.RP_Seq;
            // All phases of one iteration share a delta, which drops by delta_decrement per
            // iteration and never goes below final_delta. Example: initial 10, decrement 4, final
            // 3 and max_k 3 give 10, 6 and 3.
            delta = new double[data.max_k, data.num_m];
            double current_delta = data.initial_delta;
            for (k = 1; k <= data.max_k; k++)
            {
                for (m = 1; m <= data.num_m; m++)
                {
                    delta[k - 1, m - 1] = current_delta;
                }
                current_delta = current_delta - data.delta_decrement;
                if (current_delta < data.final_delta) current_delta = data.final_delta;
            }

            k = 1;
            bool done = false;
            // Equivalent to running k from 1 to max_k; the fields k and m hold the current
            // position while each model is built and reported.
            while (done == false)
            {
                //New phase 2 model
                for (m = 1; m <= data.num_m; m++)
                {
                    // Stored in the array before its constraints are added, so
                    // Add_Prev_Objective_Constraints receives it together with every model built
                    // earlier.
                    Opt_Framework_Array[k - 1, m - 1] = new OPT_MODEL(k, m, this, data);
                    Opt_Framework_Array[k - 1, m - 1].Create_Objects_and_Variables(data);
                    Opt_Framework_Array[k - 1, m - 1].Add_System_Constraints(data, Simulation);
                    Opt_Framework_Array[k - 1, m - 1].AddConstraint_Initial_CCs(data, Simulation);
                    Opt_Framework_Array[k - 1, m - 1].Add_Prev_Objective_Constraints(data, Opt_Framework_Array, PP_Seq, IP_Seq, RP_Seq, delta);
                    Opt_Framework_Array[k - 1, m - 1].Add_Objective_Function(data, PP_Seq, IP_Seq, RP_Seq);
                    Opt_Framework_Array[k - 1, m - 1].Export_Model_to_File(data, problem);
                    Console.WriteLine("\n\n\n\n\n\n\n\n\n\n\n\n\n\n");
                    Console.WriteLine("...........................");
                    Console.WriteLine("Iteration " + k + ", Phase " + m + ", with latest delta = " + delta[k - 1, m - 1]);
                    Console.WriteLine("...........................");
                    Opt_Framework_Array[k - 1, m - 1].Solve_Model(k, m, data, problem);
                    Opt_Framework_Array[k - 1, m - 1].Record_Objective_Value_and_Solutions(data);
                    Opt_Framework_Array[k - 1, m - 1].Calculate_and_Record_Statistics(data);
                    General_Reporter(data, k, m, problem);
                    Opt_Framework_Array[k - 1, m - 1].Optimization_Reporter(data, k, m);
                }

                k++;
                if (k == data.max_k + 1) done = true;
            }
            
            // Repeats the last report from the loop with the same k, m and hour.minute in the file
            // name, so within the same minute StreamWriter overwrites that file.
            General_Reporter(data, data.max_k, data.num_m, problem);
            Opt_Framework_Array[data.max_k - 1, data.num_m - 1].Optimization_Reporter(data, data.max_k, data.num_m);
        }

        public void General_Reporter(DATA data, int curr_iteration, int curr_phase, string problem_type)
        {
            // The path is relative, so Docs/Outputs must exist under the working directory, or
            // StreamWriter throws.
            string Time_Report_FilePath = "Docs/Outputs/" + "Temp_Summary_P" + data.problem_ID + "_at_k_" + curr_iteration + "_m" + curr_phase + "_" + System.DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.Hour + "." + DateTime.Now.Minute + ".csv";
            System.IO.TextWriter text = new System.IO.StreamWriter(Time_Report_FilePath);
            string line;
            string header = "iter;phase;obj_value;gap_value;soln_time;delta";
            text.WriteLine(header);
            // Row 0 always comes from Central_Opt_Model, only its objective is scaled by
            // data.divider, and it has no delta column.
            line = "0;0;";
            line = line + (Central_Opt_Model.Objective_Value * data.divider) + ";";
            line = line + Central_Opt_Model.Gap_Value + ";";
            line = line + Central_Opt_Model.Soln_Time + ";";
            text.WriteLine(line);
            for (int k1 = 1; k1 <= curr_iteration; k1++)
            {
                // Runs over every phase, not up to curr_phase, so phases not built yet print
                // dashes. Example: during phase 1 of iteration 2 with num_m 3, rows 2;2 and 2;3
                // are dashes.
                for (int m1 = 1; m1 <= data.num_m; m1++)
                {
                    line = k1 + ";" + m1 + ";";
                    if (Opt_Framework_Array[k1 - 1, m1 - 1] != null)
                    {
                        line = line + Opt_Framework_Array[k1 - 1, m1 - 1].Objective_Value + ";";
                        line = line + Opt_Framework_Array[k1 - 1, m1 - 1].Gap_Value + ";";
                        line = line + Opt_Framework_Array[k1 - 1, m1 - 1].Soln_Time + ";";
                        line = line + delta[k1 - 1, m1 - 1] + ";";
                        text.WriteLine(line);
                    }
                    else text.WriteLine(line + "-;-;-;");
                }
            }
            // Closing flushes the buffered lines to the file.
            text.Close();
        }
    }
}
