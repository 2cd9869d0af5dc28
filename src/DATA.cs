/*
 * Loads one problem instance from a fixed-layout text file into public fields, then answers
 * utility and band questions about it. The constructor reads the file strictly line by line. It
 * skips title and blank lines by position. Counts read early, such as group sizes and the number
 * of competition levels, size the arrays filled later, so the file order and the read order must
 * match exactly. After reading, it builds a per-period resource headcount table from the initial
 * counts and the supply-change settings. The three Calculate_*_Unit_Cap_Flow_Utility methods add
 * two mismatch-matrix entries to one level-dependent utility. Normalize_Unit_Utilities scales such
 * a value, and the two level methods map a ratio to a band index.
 */
using ILOG.Concert;
using ILOG.CPLEX;
using System;
using System.IO;

namespace EvdeBakim
{
    // (1) DATA: Only for PUSP (Central Optimization Problem), not for the Optimization Framework
    class DATA
    {
        // Main Parameters of Problem Tackled
        public int problem_ID;
        /// <summary>
        /// Period count read from the scenario header. The per-period resource table below is sized
        /// by num_t_sim instead, which is read much later in the file.
        /// </summary>
        public int num_periods;
        public double divider;

        // Coverage_Hospital_Care Patients Parameters
        public string Initial_Level_Coverage_Hospital_Care_Patients;
        /// <summary>
        /// SimTime and OptTime hold the first period in which the impact level replaces the initial
        /// level. The utility methods choose between them by their alg_type argument, "Sim" or
        /// "Opt". Levels are compared as the exact strings LOW, MOD and HIGH, so any other spelling
        /// or case adds nothing.
        /// </summary>
        public int SimTime_Coverage_Hospital_Care_Patients;
        public int OptTime_Coverage_Hospital_Care_Patients;
        public string Impact_Level_Coverage_Hospital_Care_Patients;

        // Incentive_Hospital_Care_Resources Parameters
        public string Initial_Level_Incentive_Hospital_Care_Resources;
        /// <summary>
        /// Same row layout as the patient coverage group. Of the utility methods, only
        /// Calculate_Resources_Unit_Cap_Flow_Utility reads these fields.
        /// </summary>
        public int SimTime_Incentive_Hospital_Care_Resources;
        public int OptTime_Incentive_Hospital_Care_Resources;
        public string Impact_Level_Incentive_Hospital_Care_Resources;

        // Incentive_Hospital_Care_Institutions Parameters
        public string Initial_Level_Incentive_Hospital_Care_Institutions;
        /// <summary>
        /// Same row layout as the patient coverage group. Of the utility methods, only
        /// Calculate_Institutions_Unit_Cap_Flow_Utility reads these fields.
        /// </summary>
        public int SimTime_Incentive_Hospital_Care_Institutions;
        public int OptTime_Incentive_Hospital_Care_Institutions;
        public string Impact_Level_Incentive_Hospital_Care_Institutions;

        // Coverage_Home_Care Patients Parameters
        public string Initial_Level_Coverage_Home_Care_Patients;
        /// <summary>
        /// Home-care counterpart of the hospital coverage group. It is selected when c_iter is 1 in
        /// Calculate_Patients_Unit_Cap_Flow_Utility.
        /// </summary>
        public int SimTime_Coverage_Home_Care_Patients;
        public int OptTime_Coverage_Home_Care_Patients;
        public string Impact_Level_Coverage_Home_Care_Patients;

        // Incentive_Home_Care_Resources Parameters
        public string Initial_Level_Incentive_Home_Care_Resources;
        public int SimTime_Incentive_Home_Care_Resources;
        public int OptTime_Incentive_Home_Care_Resources;
        public string Impact_Level_Incentive_Home_Care_Resources;

        // Incentive_Home_Care_Institutions Parameters
        public string Initial_Level_Incentive_Home_Care_Institutions;
        public int SimTime_Incentive_Home_Care_Institutions;
        public int OptTime_Incentive_Home_Care_Institutions;
        public string Impact_Level_Incentive_Home_Care_Institutions;

        // Change_Resource_Supply Parameters
        public int SimTime_Change_Resource_Supply;
        public int OptTime_Change_Resource_Supply;
        public double Impact_Level_Change_Resource_Supply;

        // Patients Parameters
        public int num_pg;
        /// <summary>
        /// Number of simulated periods. It sets the second dimension of num_timely_rg_agents_r_t
        /// and is read near the end of the file, after all the matrices.
        /// </summary>
        public int num_t_sim;
        /// <summary>
        /// One count per patient group, so its length is num_pg. The row for group k sits on the
        /// k-th line after the group title.
        /// </summary>
        public int[] num_pg_agents_p;
        /// <summary>
        /// Totals are read as given in the file, not summed from the per-group arrays. Nothing here
        /// checks that they agree with those arrays.
        /// </summary>
        public int tot_p_agents;
        public int tot_i_agents;
        public int tot_r_agents;
        public int num_c;
        public double std_buffer_ratio; // This is according to PUSP model

        // Institutions Parameters
        public int num_ig;
        /// <summary>
        /// One count per institution group, so its length is num_ig.
        /// </summary>
        public int[] num_ig_agents_i;
        /// <summary>
        /// One value per entry of the c set, length num_c. The utility methods treat c index 0 as
        /// hospital care and 1 as home care.
        /// </summary>
        public double[] std_cr_c;

        // Resources Parameters
        public int num_rg;
        /// <summary>
        /// Per-group starting counts, length num_rg. They are the base that the supply-change
        /// intervention scales.
        /// </summary>
        public int[] num_initial_rg_agents_r;
        /// <summary>
        /// Indexed [resource group, simulated period]. It is derived at the end of the constructor,
        /// not read from the file.
        /// </summary>
        public int[,] num_timely_rg_agents_r_t;
        public double std_cap_rg;
        public int std_LT_rg;

        // Mata Parameters
        public int num_eff;
        public int num_comp;
        /// <summary>
        /// num_eff rows of three coefficients. Column 1 is the upper threshold that
        /// Calculate_Efficiency_Gain_Level compares a ratio against.
        /// </summary>
        public double[,] Cap_Req_Coeff_Fn_j;
        /// <summary>
        /// num_comp rows of three coefficients. Column 1 is the threshold for
        /// Calculate_Competition_Level. num_comp also sets the length of every Up/Ui/Ur vector, so
        /// one competition index addresses both.
        /// </summary>
        public double[,] Res_Comp_Fn_l;
        /// <summary>
        /// Mismatch utilities indexed [patient group, resource group], [patient group, institution
        /// group] and [resource group, institution group]. Every unit utility adds exactly two of
        /// these matrices, one entry from each.
        /// </summary>
        public double[,] U_p_r_mismatch_pg_rg;
        public double[,] U_p_i_mismatch_pg_ig;
        public double[,] U_r_i_mismatch_rg_ig;

        /// <summary>
        /// Patient coverage utilities per competition level, indexed by comp_level. There is one
        /// vector per level name and care type.
        /// </summary>
        public double[] Up_high_hospital_coverage_l;
        public double[] Up_mod_hospital_coverage_l;
        public double[] Up_low_hospital_coverage_l;
        public double[] Up_high_homecare_coverage_l;
        public double[] Up_mod_homecare_coverage_l;
        public double[] Up_low_homecare_coverage_l;

        /// <summary>
        /// Institution incentive utilities per competition level, used by
        /// Calculate_Institutions_Unit_Cap_Flow_Utility. In the file their block comes after the Ur
        /// block.
        /// </summary>
        public double[] Ui_high_hospital_incentive_l;
        public double[] Ui_mod_hospital_incentive_l;
        public double[] Ui_low_hospital_incentive_l;
        public double[] Ui_high_homecare_incentive_l;
        public double[] Ui_mod_homecare_incentive_l;
        public double[] Ui_low_homecare_incentive_l;

        /// <summary>
        /// Resource incentive utilities per competition level, used by
        /// Calculate_Resources_Unit_Cap_Flow_Utility.
        /// </summary>
        public double[] Ur_high_hospital_incentive_l;
        public double[] Ur_mod_hospital_incentive_l;
        public double[] Ur_low_hospital_incentive_l;
        public double[] Ur_high_homecare_incentive_l;
        public double[] Ur_mod_homecare_incentive_l;
        public double[] Ur_low_homecare_incentive_l;

        /// <summary>
        /// Divisors applied by Normalize_Unit_Utilities for the patient, institution and resource
        /// actor types respectively.
        /// </summary>
        public double max_p_utility;
        public double max_i_utility;
        public double max_r_utility;

        /// <summary>
        /// Read in the order PP, IP, RP, one per line, from the label-value rows after the
        /// distributions title.
        /// </summary>
        public int PP_Seq;
        public int IP_Seq;
        public int RP_Seq;

        // Operational Parameters
        public int num_t_opt;
        /// <summary>
        /// Read one per line in the declared order, from num_t_opt through Big_M3, at the very end
        /// of the file.
        /// </summary>
        public double initial_delta;
        public double final_delta;
        public double delta_decrement;
        public int max_k;
        public int num_m;
        public double epsilon;
        public int Central_Opt_Soln_Time;
        public int Opt_Framework_Initial_Soln_Time;
        public int Opt_Framework_Regular_Soln_Time;
        public double Big_M1;
        public double Big_M2;
        public double Big_M3;

        /// <summary>
        /// Relative path, so it resolves against the process working directory, not the
        /// executable's folder.
        /// </summary>
        private string file_path;
        /// <summary>
        /// Each value line is a label followed by values separated by single spaces or tabs. Split
        /// with these characters does not merge runs, so two blanks in a row yield an empty token
        /// and shift every later index.
        /// </summary>
        private char[] blanks = { ' ', '\t' };

        /// <summary>
        /// Opens Docs/Inputs/P{problem_num}_data.txt; for example, problem_num 3 opens
        /// Docs/Inputs/P3_data.txt. A missing file throws from StreamReader. A file with too few
        /// lines makes ReadLine return null, so the next Trim throws. int.Parse and double.Parse
        /// follow the current culture's number format, so the decimal separator in the file must
        /// match it.
        /// </summary>
        public DATA(int problem_num)
        {
            file_path = "Docs/Inputs/";

            using TextReader tr = new StreamReader(file_path + "P" + problem_num.ToString() + "_data.txt");
            // The using declaration disposes the reader when the constructor returns or throws.
            // Token 0 of the first line is a label and token 1 is the problem ID.
            string line = tr.ReadLine().Trim();
            string[] words = line.Split(blanks);
            this.problem_ID = int.Parse(words[1]);
            // Skipped lines are read and discarded by position and their text is never checked.
            // One extra or missing line shifts every later read into the wrong field or into a
            // parse failure.
            line = tr.ReadLine(); // Initial Scenario blank line
            line = tr.ReadLine(); // Initial Scenario Title
            line = tr.ReadLine().Trim(); // Number of discrete periods simulated
            words = line.Split(blanks);
            this.num_periods = int.Parse(words[1]);
            line = tr.ReadLine(); // Interventions blank line
            line = tr.ReadLine(); // Interventions Title
            line = tr.ReadLine(); // Interventions Column Titles
            // Intervention row columns are: 1 initial level, 2 impact level, 3 OptTime, 4 SimTime.
            // This order differs from the field declaration order above, so edits must follow the
            // column index, not the field order.
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Initial_Level_Coverage_Hospital_Care_Patients = words[1];
            this.Impact_Level_Coverage_Hospital_Care_Patients = words[2];
            this.OptTime_Coverage_Hospital_Care_Patients = int.Parse(words[3]);
            this.SimTime_Coverage_Hospital_Care_Patients = int.Parse(words[4]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Initial_Level_Incentive_Hospital_Care_Resources = words[1];
            this.Impact_Level_Incentive_Hospital_Care_Resources = words[2];
            this.OptTime_Incentive_Hospital_Care_Resources = int.Parse(words[3]);
            this.SimTime_Incentive_Hospital_Care_Resources = int.Parse(words[4]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Initial_Level_Incentive_Hospital_Care_Institutions = words[1];
            this.Impact_Level_Incentive_Hospital_Care_Institutions = words[2];
            this.OptTime_Incentive_Hospital_Care_Institutions = int.Parse(words[3]);
            this.SimTime_Incentive_Hospital_Care_Institutions = int.Parse(words[4]);
            // A single line is skipped between the three hospital-care rows and the three
            // home-care rows.
            line = tr.ReadLine(); // Change_Resource_Supply blank line
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Initial_Level_Coverage_Home_Care_Patients = words[1];
            this.Impact_Level_Coverage_Home_Care_Patients = words[2];
            this.OptTime_Coverage_Home_Care_Patients = int.Parse(words[3]);
            this.SimTime_Coverage_Home_Care_Patients = int.Parse(words[4]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Initial_Level_Incentive_Home_Care_Resources = words[1];
            this.Impact_Level_Incentive_Home_Care_Resources = words[2];
            this.OptTime_Incentive_Home_Care_Resources = int.Parse(words[3]);
            this.SimTime_Incentive_Home_Care_Resources = int.Parse(words[4]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Initial_Level_Incentive_Home_Care_Institutions = words[1];
            this.Impact_Level_Incentive_Home_Care_Institutions = words[2];
            this.OptTime_Incentive_Home_Care_Institutions = int.Parse(words[3]);
            this.SimTime_Incentive_Home_Care_Institutions = int.Parse(words[4]);
            line = tr.ReadLine(); // Interventions blank line
            // Token 1 of this row is not stored. Only the numeric impact and the two times are
            // kept; for example, an impact of 0.2 means a 20% larger supply.
            line = tr.ReadLine().Trim(); // Change Resource Supply description
            words = line.Split(blanks);
            this.Impact_Level_Change_Resource_Supply = double.Parse(words[2]);
            this.OptTime_Change_Resource_Supply = int.Parse(words[3]);
            this.SimTime_Change_Resource_Supply = int.Parse(words[4]);
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Sets Title
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // num_pg must be read before the loop because it sizes num_pg_agents_p here. It also
            // sets the first dimension of the P-R and P-I matrices later.
            this.num_pg = int.Parse(words[1]);
            line = tr.ReadLine(); // Daily Number of Patient Agents Title
            this.num_pg_agents_p = new int[this.num_pg];
            // Reads one line per patient group, value in token 1. Rows are taken in file order, so
            // row k fills index k whatever its label says.
            for (int pg_iter = 0; pg_iter < this.num_pg; pg_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                this.num_pg_agents_p[pg_iter] = int.Parse(words[1]);
            }
            // The patient total sits on the line right after the last group row.
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.tot_p_agents = int.Parse(words[1]);
            line = tr.ReadLine(); // Resources blank line
            line = tr.ReadLine(); // Resources Title
            line = tr.ReadLine().Trim(); // Resource sets description
            words = line.Split(blanks);
            // num_rg sizes the initial counts here, the R-I matrix rows, the P-R matrix columns
            // and the timely table.
            this.num_rg = int.Parse(words[1]);
            line = tr.ReadLine(); // Resource Sets Column Titles
            this.num_initial_rg_agents_r = new int[this.num_rg];
            for (int rg_iter = 0; rg_iter < this.num_rg; rg_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                this.num_initial_rg_agents_r[rg_iter] = int.Parse(words[1]);
            }
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.tot_r_agents = int.Parse(words[1]);
            // Standard capacity and lead time follow the resource total, one per line, in that
            // order.
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.std_cap_rg = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.std_LT_rg = int.Parse(words[1]);
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Sets Title
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // num_ig sizes the institution counts and the P-I and R-I matrix columns.
            this.num_ig = int.Parse(words[1]);
            line = tr.ReadLine(); // Daily Number of Institution Agents Title
            this.num_ig_agents_i = new int[this.num_ig];
            for (int ig_iter = 0; ig_iter < this.num_ig; ig_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                this.num_ig_agents_i[ig_iter] = int.Parse(words[1]);
            }
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.tot_i_agents = int.Parse(words[1]);
            // std_buffer_ratio is read here, after the institution total, although it is declared
            // among the patient fields.
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.std_buffer_ratio = double.Parse(words[1]);
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Sets Title
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // num_c sizes std_cr_c, and one line per entry follows the column-title line.
            this.num_c = int.Parse(words[1]);
            line = tr.ReadLine(); // Guaranteed Coverages Column Titles
            this.std_cr_c = new double[this.num_c];
            for (int c_iter = 0; c_iter < this.num_c; c_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                this.std_cr_c[c_iter] = double.Parse(words[1]);
            }
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Sets Title
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // Each of the num_eff rows carries three coefficients in tokens 1 to 3 after its
            // label.
            this.num_eff = int.Parse(words[1]);
            line = tr.ReadLine(); // Coefficients of efficiency equations Column Titles
            this.Cap_Req_Coeff_Fn_j = new double[this.num_eff, 3];
            for (int j = 0; j < this.num_eff; j++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                this.Cap_Req_Coeff_Fn_j[j,0] = double.Parse(words[1]);
                this.Cap_Req_Coeff_Fn_j[j,1] = double.Parse(words[2]);
                this.Cap_Req_Coeff_Fn_j[j,2] = double.Parse(words[3]);
            }
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // num_comp sizes Res_Comp_Fn_l here and all eighteen Up/Ui/Ur vectors below, so it
            // must be read before them.
            this.num_comp = int.Parse(words[1]);
            line = tr.ReadLine(); // Coefficients of competition equations Column Titles
            this.Res_Comp_Fn_l = new double[this.num_comp, 3];
            for (int l = 0; l < this.num_comp; l++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                this.Res_Comp_Fn_l[l, 0] = double.Parse(words[1]);
                this.Res_Comp_Fn_l[l, 1] = double.Parse(words[2]);
                this.Res_Comp_Fn_l[l, 2] = double.Parse(words[3]);
            }
            // Six lines are skipped before the first matrix row.
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Institutions blank line
            line = tr.ReadLine(); // Institution sets description
            line = tr.ReadLine(); // Mismatch Optimal Utilities Title
            line = tr.ReadLine(); // Mismatch Optimal P-R Matrix Title
            line = tr.ReadLine(); // Column titles
            // Reads one line per patient group with num_rg values after the label. For num_rg = 2,
            // a row "X 0.4 0.7" read as group 0 sets [0,0] = 0.4 and [0,1] = 0.7. Extra tokens are
            // ignored; too few throw IndexOutOfRangeException.
            this.U_p_r_mismatch_pg_rg = new double[this.num_pg, this.num_rg];
            for (int pg_iter = 0; pg_iter < this.num_pg; pg_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                for (int rg_iter = 0; rg_iter < this.num_rg; rg_iter++)
                    this.U_p_r_mismatch_pg_rg[pg_iter,rg_iter] = double.Parse(words[1 + rg_iter]);
            }
            line = tr.ReadLine(); // Institutions blank line
            line = tr.ReadLine(); // Mismatch Optimal P-I Matrix Title
            line = tr.ReadLine(); // Column titles
            // Rows are patient groups and columns are institution groups, with the same token
            // layout as the P-R matrix.
            this.U_p_i_mismatch_pg_ig = new double[this.num_pg, this.num_ig];
            for (int pg_iter = 0; pg_iter < this.num_pg; pg_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                for (int ig_iter = 0; ig_iter < this.num_ig; ig_iter++)
                    this.U_p_i_mismatch_pg_ig[pg_iter,ig_iter] = double.Parse(words[1 + ig_iter]);
            }
            line = tr.ReadLine(); // Institutions blank line
            line = tr.ReadLine(); // Mismatch Optimal R-I Matrix Title
            line = tr.ReadLine(); // Column titles
            // Rows are resource groups and columns are institution groups, with the same token
            // layout.
            this.U_r_i_mismatch_rg_ig = new double[this.num_rg, this.num_ig];
            for (int rg_iter = 0; rg_iter < this.num_rg; rg_iter++)
            {
                line = tr.ReadLine().Trim();
                words = line.Split(blanks);
                for (int ig_iter = 0; ig_iter < this.num_ig; ig_iter++)
                    this.U_r_i_mismatch_rg_ig[rg_iter,ig_iter] = double.Parse(words[1 + ig_iter]);
            }
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Institutions blank line
            line = tr.ReadLine(); // Institution sets description
            line = tr.ReadLine(); // Utilities Title
            line = tr.ReadLine(); // Hospital Coverage utilities for Patients
            // A heading line, then exactly three rows in the order high, moderate, low. Each row
            // holds num_comp values after its label. Reordering the rows in the file would
            // silently swap the levels.
            this.Up_high_hospital_coverage_l = new double[this.num_comp];
            this.Up_mod_hospital_coverage_l = new double[this.num_comp];
            this.Up_low_hospital_coverage_l = new double[this.num_comp];
            line = tr.ReadLine().Trim(); // High Hospital Coverage utilities for Patients
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Up_high_hospital_coverage_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Moderate Hospital Coverage utilities for Patients
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Up_mod_hospital_coverage_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Low Hospital Coverage utilities for Patients
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Up_low_hospital_coverage_l[l] = double.Parse(words[1 + l]);
            // Same three-row layout for home-care coverage, again in the order high, moderate,
            // low.
            line = tr.ReadLine(); // Home Care Coverage utilities for Patients
            this.Up_high_homecare_coverage_l = new double[this.num_comp];
            this.Up_mod_homecare_coverage_l = new double[this.num_comp];
            this.Up_low_homecare_coverage_l = new double[this.num_comp];
            line = tr.ReadLine().Trim(); // High Home Care Coverage utilities for Patients
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Up_high_homecare_coverage_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Moderate Home Care Coverage utilities for Patients
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Up_mod_homecare_coverage_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Low Home Care Coverage utilities for Patients
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Up_low_homecare_coverage_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine(); // Institutions blank line
            line = tr.ReadLine(); // Institution sets description
            line = tr.ReadLine(); // Hospital Resource Incentive utilities for Institutions
            // The resource (Ur) block is read before the institution (Ui) block. Swapping the
            // blocks in the file would exchange the two actors' utilities without any error.
            this.Ur_high_hospital_incentive_l = new double[this.num_comp];
            this.Ur_mod_hospital_incentive_l = new double[this.num_comp];
            this.Ur_low_hospital_incentive_l = new double[this.num_comp];
            line = tr.ReadLine().Trim(); // High Hospital Care Resource Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ur_high_hospital_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Moderate Hospital Care Resource Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ur_mod_hospital_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Low Hospital Care Resource Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ur_low_hospital_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine(); // Home Care Resource Incentive utilities for Institutions
            this.Ur_high_homecare_incentive_l = new double[this.num_comp];
            this.Ur_mod_homecare_incentive_l = new double[this.num_comp];
            this.Ur_low_homecare_incentive_l = new double[this.num_comp];
            line = tr.ReadLine().Trim(); // High Home Care Resource Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ur_high_homecare_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Moderate Home Care Resource Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ur_mod_homecare_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Low Home Care Resource Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ur_low_homecare_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine(); // Institutions blank line
            line = tr.ReadLine(); // Institution sets description
            line = tr.ReadLine(); // Hospital Contracting Incentive utilities for Institutions
            // The institution contracting incentives follow the same heading-plus-three-rows
            // layout as the blocks above.
            this.Ui_high_hospital_incentive_l = new double[this.num_comp];
            this.Ui_mod_hospital_incentive_l = new double[this.num_comp];
            this.Ui_low_hospital_incentive_l = new double[this.num_comp];
            line = tr.ReadLine().Trim(); // High Hospital Care Contracting Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ui_high_hospital_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Moderate Hospital Care Contracting Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ui_mod_hospital_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Low Hospital Care Contracting Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ui_low_hospital_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine(); // Home Care Contracting Incentive utilities for Institutions
            this.Ui_high_homecare_incentive_l = new double[this.num_comp];
            this.Ui_mod_homecare_incentive_l = new double[this.num_comp];
            this.Ui_low_homecare_incentive_l = new double[this.num_comp];
            line = tr.ReadLine().Trim(); // High Home Care Contracting Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ui_high_homecare_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Moderate Home Care Contracting Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ui_mod_homecare_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine().Trim(); // Low Home Care Contracting Incentive utilities for Institutions
            words = line.Split(blanks);
            for (int l = 0; l < this.num_comp; l++)
                this.Ui_low_homecare_incentive_l[l] = double.Parse(words[1 + l]);
            line = tr.ReadLine(); // Utilities Blank Line
            line = tr.ReadLine(); // Additional Outcomes
            // The maximum utilities are read in the order patient, institution, resource.
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.max_p_utility = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.max_i_utility = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.max_r_utility = double.Parse(words[1]);
            line = tr.ReadLine(); // PUSP Blank Line
            line = tr.ReadLine(); // Explorations of problem as a PUSP
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // num_t_sim comes this late, which is why the timely resource table can only be built
            // after all reading is done.
            this.num_t_sim = int.Parse(words[1]);
            line = tr.ReadLine(); // Efficiency and Competition Distributions
            line = tr.ReadLine(); // Sets blank line
            line = tr.ReadLine(); // Sets Title
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.PP_Seq = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.IP_Seq = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.RP_Seq = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            // The remaining rows are read one value per line in a fixed order: num_t_opt, the
            // three delta values, max_k, num_m, epsilon, the three solution times, then the three
            // Big M values.
            this.num_t_opt = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.initial_delta = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.final_delta = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.delta_decrement = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.max_k = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.num_m = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.epsilon = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Central_Opt_Soln_Time = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Opt_Framework_Initial_Soln_Time = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Opt_Framework_Regular_Soln_Time = int.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Big_M1 = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Big_M2 = double.Parse(words[1]);
            line = tr.ReadLine().Trim();
            words = line.Split(blanks);
            this.Big_M3 = double.Parse(words[1]);

            // Calculating num_timely_rg_agents_r[t] to reflect fluctuation during simulated horizon
            this.num_timely_rg_agents_r_t = new int[this.num_rg, this.num_t_sim];

            for (int rg_iter = 0; rg_iter < this.num_rg; rg_iter++)
            {
                for (int t = 0; t < this.num_t_sim; t++)
                {
                    // t is zero-based and is compared with SimTime - 1. With SimTime 3, num_t_sim
                    // 5, initial 10 and impact 0.25: t = 0 and 1 give 10, and t = 2, 3 and 4 give
                    // (int)12.5 = 12. The cast truncates toward zero, so an impact of -0.15 on 10
                    // gives 8. A SimTime of 1 or less applies the change from t = 0.
                    if (t < this.SimTime_Change_Resource_Supply - 1)
                        this.num_timely_rg_agents_r_t[rg_iter, t] = this.num_initial_rg_agents_r[rg_iter];
                    else
                        this.num_timely_rg_agents_r_t[rg_iter, t] = (int)((1 + this.Impact_Level_Change_Resource_Supply) * (this.num_initial_rg_agents_r[rg_iter]));
                }
            }
        }

        // (CALCULATION FUNCTIONS)
        public double Calculate_Patients_Unit_Cap_Flow_Utility(string alg_type, int pg_iter, int ig_iter, int rg_iter, int c_iter, int comp_level, DATA data, int curr_period)
        {
            // Adds the P-R and P-I mismatch entries for the given groups, then one coverage
            // utility picked by c_iter, period and levels. The mismatch matrices come from the
            // data argument, while the levels and utility vectors come from this instance. A
            // c_iter other than 0 or 1 returns only the mismatch sum. The result is not
            // normalized; pass it to Normalize_Unit_Utilities with "patient".
            double unit_cap_flow_utility = 0; // Not normalized
            unit_cap_flow_utility += data.U_p_r_mismatch_pg_rg[pg_iter,rg_iter];
            unit_cap_flow_utility += data.U_p_i_mismatch_pg_ig[pg_iter,ig_iter];
            // If alg_type is neither "Sim" nor "Opt", t_0 stays 0, so every non-negative period
            // takes the impact-level branch.
            int t_0 = 0;
            if (c_iter == 0) // Hospital Care Selection
            {
                if (alg_type == "Sim")
                    t_0 = this.SimTime_Coverage_Hospital_Care_Patients;
                if (alg_type == "Opt")
                    t_0 = this.OptTime_Coverage_Hospital_Care_Patients;
                // Periods strictly before t_0 use the initial level. For example, with "Opt" and
                // OptTime 4, periods 0 to 3 use the initial level and period 4 onward uses the
                // impact level.
                if (curr_period < (t_0))
                {
                    // These are independent equality tests, so at most one matches and an
                    // unmatched string adds nothing. comp_level must lie in 0 to num_comp - 1, or
                    // the array access throws.
                    if (this.Initial_Level_Coverage_Hospital_Care_Patients == "LOW")
                        unit_cap_flow_utility += this.Up_low_hospital_coverage_l[comp_level];
                    if (this.Initial_Level_Coverage_Hospital_Care_Patients == "MOD")
                        unit_cap_flow_utility += this.Up_mod_hospital_coverage_l[comp_level];
                    if (this.Initial_Level_Coverage_Hospital_Care_Patients == "HIGH")
                        unit_cap_flow_utility += this.Up_high_hospital_coverage_l[comp_level];
                }
                else
                {
                    // NONE adds zero, which has the same effect as any string that matches no
                    // level.
                    if (this.Impact_Level_Coverage_Hospital_Care_Patients == "NONE")
                        unit_cap_flow_utility += 0;
                    if (this.Impact_Level_Coverage_Hospital_Care_Patients == "LOW")
                        unit_cap_flow_utility += this.Up_low_hospital_coverage_l[comp_level];
                    if (this.Impact_Level_Coverage_Hospital_Care_Patients == "MOD")
                        unit_cap_flow_utility += this.Up_mod_hospital_coverage_l[comp_level];
                    if (this.Impact_Level_Coverage_Hospital_Care_Patients == "HIGH")
                        unit_cap_flow_utility += this.Up_high_hospital_coverage_l[comp_level];
                }
            }
            if (c_iter == 1) // Home Care Selection
            {
                if (alg_type == "Sim")
                    t_0 = this.SimTime_Coverage_Home_Care_Patients;
                if (alg_type == "Opt")
                    t_0 = this.OptTime_Coverage_Home_Care_Patients;
                // Same switch at t_0 as the hospital branch, but it uses the home-care coverage
                // times and levels.
                if (curr_period < (t_0))
                {
                    if (this.Initial_Level_Coverage_Home_Care_Patients == "LOW")
                        unit_cap_flow_utility += this.Up_low_homecare_coverage_l[comp_level];
                    if (this.Initial_Level_Coverage_Home_Care_Patients == "MOD")
                        unit_cap_flow_utility += this.Up_mod_homecare_coverage_l[comp_level];
                    if (this.Initial_Level_Coverage_Home_Care_Patients == "HIGH")
                        unit_cap_flow_utility += this.Up_high_homecare_coverage_l[comp_level];
                }
                else
                {
                    if (this.Impact_Level_Coverage_Home_Care_Patients == "NONE")
                        unit_cap_flow_utility += 0;
                    if (this.Impact_Level_Coverage_Home_Care_Patients == "LOW")
                        unit_cap_flow_utility += this.Up_low_homecare_coverage_l[comp_level];
                    if (this.Impact_Level_Coverage_Home_Care_Patients == "MOD")
                        unit_cap_flow_utility += this.Up_mod_homecare_coverage_l[comp_level];
                    if (this.Impact_Level_Coverage_Home_Care_Patients == "HIGH")
                        unit_cap_flow_utility += this.Up_high_homecare_coverage_l[comp_level];
                }
            }
            return unit_cap_flow_utility;
        }
        /// <summary>
        /// Sums the P-I and R-I mismatch entries, then adds one Ui incentive utility chosen exactly
        /// as in the patient method. It uses the institution incentive fields, and its impact
        /// branch has no NONE test. Unlike the other two utility methods, it rounds the sum before
        /// returning.
        /// </summary>
        public double Calculate_Institutions_Unit_Cap_Flow_Utility(string alg_type, int pg_iter, int ig_iter, int rg_iter, int c_iter, int comp_level, DATA data, int curr_period)
        {
            double unit_cap_flow_utility = 0; // Not normalized
            unit_cap_flow_utility += data.U_p_i_mismatch_pg_ig[pg_iter,ig_iter];
            unit_cap_flow_utility += data.U_r_i_mismatch_rg_ig[rg_iter,ig_iter];
            int t_0 = 0;
            if (c_iter == 0) // Hospital Care Selection
            {
                if (alg_type == "Sim")
                    t_0 = this.SimTime_Incentive_Hospital_Care_Institutions;
                if (alg_type == "Opt")
                    t_0 = this.OptTime_Incentive_Hospital_Care_Institutions;
                // Periods before t_0 use the initial institution incentive level, and later
                // periods use the impact level. An unmatched level string adds nothing.
                if (curr_period < (t_0))
                {
                    if (this.Initial_Level_Incentive_Hospital_Care_Institutions == "LOW")
                        unit_cap_flow_utility += this.Ui_low_hospital_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Hospital_Care_Institutions == "MOD")
                        unit_cap_flow_utility += this.Ui_mod_hospital_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Hospital_Care_Institutions == "HIGH")
                        unit_cap_flow_utility += this.Ui_high_hospital_incentive_l[comp_level];
                }
                else
                {
                    if (this.Impact_Level_Incentive_Hospital_Care_Institutions == "LOW")
                        unit_cap_flow_utility += this.Ui_low_hospital_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Hospital_Care_Institutions == "MOD")
                        unit_cap_flow_utility += this.Ui_mod_hospital_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Hospital_Care_Institutions == "HIGH")
                        unit_cap_flow_utility += this.Ui_high_hospital_incentive_l[comp_level];
                }
            }
            if (c_iter == 1) // Home Care Selection
            {
                if (alg_type == "Sim")
                    t_0 = this.SimTime_Incentive_Home_Care_Institutions;
                if (alg_type == "Opt")
                    t_0 = this.OptTime_Incentive_Home_Care_Institutions;
                // The home-care branch applies the same period switch, using the home-care
                // institution incentive times and levels.
                if (curr_period < (t_0))
                {
                    if (this.Initial_Level_Incentive_Home_Care_Institutions == "LOW")
                        unit_cap_flow_utility += this.Ui_low_homecare_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Home_Care_Institutions == "MOD")
                        unit_cap_flow_utility += this.Ui_mod_homecare_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Home_Care_Institutions == "HIGH")
                        unit_cap_flow_utility += this.Ui_high_homecare_incentive_l[comp_level];
                }
                else
                {
                    if (this.Impact_Level_Incentive_Home_Care_Institutions == "LOW")
                        unit_cap_flow_utility += this.Ui_low_homecare_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Home_Care_Institutions == "MOD")
                        unit_cap_flow_utility += this.Ui_mod_homecare_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Home_Care_Institutions == "HIGH")
                        unit_cap_flow_utility += this.Ui_high_homecare_incentive_l[comp_level];
                }
            }
            // Rounds to 8 decimal places with Math.Round's default midpoint rule, round half to
            // even. For example, a floating sum of 0.30000000000000004 comes back as 0.3.
            unit_cap_flow_utility = System.Math.Round(unit_cap_flow_utility, 8);
            return unit_cap_flow_utility;
        }
        /// <summary>
        /// Sums the P-R and R-I mismatch entries, then adds one Ur incentive utility selected by
        /// c_iter, period and the resource incentive levels. It follows the same branch rules as
        /// the institution method but does not round.
        /// </summary>
        public double Calculate_Resources_Unit_Cap_Flow_Utility(string alg_type, int pg_iter, int ig_iter, int rg_iter, int c_iter, int comp_level, DATA data, int curr_period)
        {
            double unit_cap_flow_utility = 0; // Not normalized
            unit_cap_flow_utility += data.U_p_r_mismatch_pg_rg[pg_iter,rg_iter];
            unit_cap_flow_utility += data.U_r_i_mismatch_rg_ig[rg_iter,ig_iter];
            int t_0 = 0;
            if (c_iter == 0) // Hospital Care Selection
            {
                if (alg_type == "Sim")
                    t_0 = this.SimTime_Incentive_Hospital_Care_Resources;
                if (alg_type == "Opt")
                    t_0 = this.OptTime_Incentive_Hospital_Care_Resources;
                // Periods before t_0 take the initial resource incentive level, and later periods
                // take the impact level.
                if (curr_period < (t_0))
                {
                    if (this.Initial_Level_Incentive_Hospital_Care_Resources == "LOW")
                        unit_cap_flow_utility += this.Ur_low_hospital_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Hospital_Care_Resources == "MOD")
                        unit_cap_flow_utility += this.Ur_mod_hospital_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Hospital_Care_Resources == "HIGH")
                        unit_cap_flow_utility += this.Ur_high_hospital_incentive_l[comp_level];
                }
                else
                {
                    if (this.Impact_Level_Incentive_Hospital_Care_Resources == "LOW")
                        unit_cap_flow_utility += this.Ur_low_hospital_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Hospital_Care_Resources == "MOD")
                        unit_cap_flow_utility += this.Ur_mod_hospital_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Hospital_Care_Resources == "HIGH")
                        unit_cap_flow_utility += this.Ur_high_hospital_incentive_l[comp_level];
                }
            }
            if (c_iter == 1) // Home Care Selection
            {
                if (alg_type == "Sim")
                    t_0 = this.SimTime_Incentive_Home_Care_Resources;
                if (alg_type == "Opt")
                    t_0 = this.OptTime_Incentive_Home_Care_Resources;
                // Same period switch, using the home-care resource incentive times and levels.
                if (curr_period < (t_0))
                {
                    if (this.Initial_Level_Incentive_Home_Care_Resources == "LOW")
                        unit_cap_flow_utility += this.Ur_low_homecare_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Home_Care_Resources == "MOD")
                        unit_cap_flow_utility += this.Ur_mod_homecare_incentive_l[comp_level];
                    if (this.Initial_Level_Incentive_Home_Care_Resources == "HIGH")
                        unit_cap_flow_utility += this.Ur_high_homecare_incentive_l[comp_level];
                }
                else
                {
                    if (this.Impact_Level_Incentive_Home_Care_Resources == "LOW")
                        unit_cap_flow_utility += this.Ur_low_homecare_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Home_Care_Resources == "MOD")
                        unit_cap_flow_utility += this.Ur_mod_homecare_incentive_l[comp_level];
                    if (this.Impact_Level_Incentive_Home_Care_Resources == "HIGH")
                        unit_cap_flow_utility += this.Ur_high_homecare_incentive_l[comp_level];
                }
            }
            return unit_cap_flow_utility;
        }
        /// <summary>
        /// Divides by this instance's maximum for actor_type "patient", "institution" or
        /// "resource", matched case-sensitively. Any other string returns 0. For example, 1.5 with
        /// max_p_utility 3 gives 0.5. A zero maximum makes the double division return infinity or
        /// NaN instead of throwing.
        /// </summary>
        public double Normalize_Unit_Utilities(DATA data, double curr_unit_cap_flow_utility, string actor_type)
        {
            double normalized_unit_cap_flow_utility = 0;
            if (actor_type == "patient")
                normalized_unit_cap_flow_utility = curr_unit_cap_flow_utility / this.max_p_utility;
            if (actor_type == "institution")
                normalized_unit_cap_flow_utility = curr_unit_cap_flow_utility / this.max_i_utility;
            if (actor_type == "resource")
                normalized_unit_cap_flow_utility = curr_unit_cap_flow_utility / this.max_r_utility;

            return normalized_unit_cap_flow_utility;
        }
        /// <summary>
        /// Scans the efficiency bands in ascending j and returns the first j whose column-1
        /// threshold is at least the ratio. With thresholds 0.3, 0.6 and 1.0, a ratio of 0.5 gives
        /// 1, 0.3 gives 0 because the test is inclusive, and 1.2 gives -1. It also returns -1 when
        /// num_eff is 0 or the ratio is NaN. The thresholds come from the data argument.
        /// </summary>
        public int Calculate_Efficiency_Gain_Level(DATA data, double ig_selecting_patients_ratio, int t_iter)
        {
            for (int j = 0; j < data.num_eff; j++)
            {
                if (ig_selecting_patients_ratio <= data.Cap_Req_Coeff_Fn_j[j,1])
                    return j;
            }
            return -1;
        }
        /// <summary>
        /// Same first-match search over Res_Comp_Fn_l column 1, returning a competition level
        /// usable as comp_level. A result of -1, from a ratio above every threshold, would make the
        /// utility methods throw if passed on unchanged.
        /// </summary>
        public int Calculate_Competition_Level(DATA data, double rg_contracted_capacity_ratio, int t_iter)
        {
            for (int l = 0; l < data.num_comp; l++)
            {
                if (rg_contracted_capacity_ratio <= data.Res_Comp_Fn_l[l,1])
                    return l;
            }
            return -1;
        }
    }
}
