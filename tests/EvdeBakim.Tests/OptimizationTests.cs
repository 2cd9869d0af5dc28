using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EvdeBakim.Tests
{
    // Runs the optimisation as MAIN does, on the snapshot of seed 1, with a third iteration so that
    // the delta schedule reaches its floor
    public class OptimizationRun
    {
        public string Folder;
        internal DATA dat;
        internal OPTIMIZATION sol;

        public OptimizationRun()
        {
            Scenario.Enter(text => text.Replace("Max_Iterations 2", "Max_Iterations 3"));
            Folder = Directory.GetCurrentDirectory();
            dat = new DATA(3);
            dat.divider = 3000;
            SIMULATION simp = new SIMULATION(3, dat, new Random(1));
            sol = new OPTIMIZATION(dat);
            sol.Central_Optimization(3, dat, simp);
            sol.Optimization_Framework(3, dat, simp);
        }

        public string File_Of(string pattern)
        {
            return Assert.Single(Directory.GetFiles(Path.Combine(Folder, "Docs", "Outputs"), pattern));
        }

        // The rows of a Temp_Summary, split at ';'
        public string[][] Summary(int k, int m)
        {
            return File.ReadAllLines(File_Of("Temp_Summary_P3_at_k_" + k + "_m" + m + "_*.csv")).Skip(1).Select(x => x.Split(';')).ToArray();
        }

        public static double Total(double[,] array)
        {
            return array.Cast<double>().Sum();
        }
    }

    public class OptimizationTests : IClassFixture<OptimizationRun>
    {
        OptimizationRun run;

        public OptimizationTests(OptimizationRun run)
        {
            this.run = run;
        }

        [Fact]
        public void Framework_solves_and_reports_every_phase_keeping_earlier_utilities_within_delta()
        {
            DATA dat = run.dat;
            for (int k = 1; k <= dat.max_k; k++)
                for (int m = 1; m <= dat.num_m; m++)
                {
                    Assert.NotNull(run.sol.Opt_Framework_Array[k - 1, m - 1]);
                    run.File_Of("Optimization_Report_P3_at_k_" + k + "_m" + m + "_*.csv");
                    Assert.True(File.Exists(Path.Combine(run.Folder, "models_solutions", "model_p3_k" + k + "_m" + m + ".lp")));
                    Assert.True(File.Exists(Path.Combine(run.Folder, "soln_framework_opt_p3_k" + k + "_m" + m + ".lp")));
                }

            // Every phase of an iteration shares its delta, which falls by the decrement down to
            // the final delta
            string[][] rows = run.Summary(dat.max_k, dat.num_m);
            double[] expected = { 0.1, 0.05, 0.02 };
            for (int k = 1; k <= dat.max_k; k++)
                for (int m = 1; m <= dat.num_m; m++)
                {
                    string[] row = rows.Single(x => x[0] == k.ToString() && x[1] == m.ToString());
                    Assert.Equal(expected[k - 1], double.Parse(row[5]), 10);
                    Assert.Equal(run.sol.Opt_Framework_Array[k - 1, m - 1].Objective_Value, double.Parse(row[2]));
                }

            // Patients come first and institutions second: the later phases of an iteration keep
            // those utilities, group by group and period, within the iteration's delta
            double tolerance = 0.01;
            for (int k = 1; k <= dat.max_k; k++)
            {
                OPT_MODEL[] phase = { run.sol.Opt_Framework_Array[k - 1, 0], run.sol.Opt_Framework_Array[k - 1, 1], run.sol.Opt_Framework_Array[k - 1, 2] };
                for (int t = 0; t < dat.num_t_opt; t++)
                {
                    for (int pg = 0; pg < dat.num_pg; pg++)
                        for (int m = 1; m <= 2; m++)
                            Assert.True(phase[m].PatGroup_Obj_Values_pg_t[pg, t] >= (1 - expected[k - 1]) * phase[0].PatGroup_Obj_Values_pg_t[pg, t] - tolerance);
                    for (int ig = 0; ig < dat.num_ig; ig++)
                        Assert.True(phase[2].InsGroup_Obj_Values_ig_t[ig, t] >= (1 - expected[k - 1]) * phase[1].InsGroup_Obj_Values_ig_t[ig, t] - tolerance);
                }
            }
        }

        [Fact]
        public void Central_model_chooses_one_plan_per_group_and_bounds_every_phase()
        {
            DATA dat = run.dat;
            OPT_MODEL central = run.sol.Central_Opt_Model;

            Assert.True(File.Exists(Path.Combine(run.Folder, "models_solutions", "central_opt_p3.lp")));
            Assert.True(File.Exists(Path.Combine(run.Folder, "soln_central_opt_p3.lp")));
            run.File_Of("Optimization_Report_P3_at_k_0_m0_*.csv");
            Assert.Equal(central.Objective_Value * dat.divider, double.Parse(run.Summary(0, 0)[0][2]));
            Assert.Equal(central.Objective_Value * dat.divider, double.Parse(run.Summary(dat.max_k, dat.num_m)[0][2]));

            foreach (P_Group pg in central.Overall_Pat_Group_List)
                Assert.Equal(1, pg.Alt_CP_List.Sum(x => x.y_value), 6);

            // Efficiency is the used share of the contracted capacity, which is below one while
            // the lead time lets v stay under w
            for (int ig = 0; ig < dat.num_ig; ig++)
                for (int t = 0; t < dat.num_t_opt; t++)
                {
                    double contracted = central.Contracted_Hospital_Capacity_ig_t[ig, t] + central.Contracted_HomeCare_Capacity_ig_t[ig, t];
                    double utilized = central.Utilized_Hospital_Capacity_ig_t[ig, t] + central.Utilized_HomeCare_Capacity_ig_t[ig, t];
                    if (contracted > dat.epsilon)
                        Assert.Equal(utilized / contracted, central.Institution_Efficiency_ig_t[ig, t], 9);
                }

            // Every phase solves the same system under more constraints, so the central optimum,
            // within its 1% gap, is at least the three actors' utilities added up
            Assert.True(central.Objective_Value > 0);
            foreach (OPT_MODEL phase in run.sol.Opt_Framework_Array)
            {
                double utilities = (OptimizationRun.Total(phase.PatGroup_Obj_Values_pg_t) + OptimizationRun.Total(phase.InsGroup_Obj_Values_ig_t) + OptimizationRun.Total(phase.ResGroup_Obj_Values_rg_t)) / dat.divider;
                Assert.True(central.Objective_Value >= 0.99 * utilities - 1e-6, central.Objective_Value + " < " + utilities);
            }
        }

        // A third patient group, or a third resource group, beside two institution groups: each
        // pair replaces a piece of the shipped scenario
        public static TheoryData<string[]> Other_Group_Counts = new TheoryData<string[]>
        {
            new[] { "Number_of_Patient_Groups 2", "Number_of_Patient_Groups 3",
                    "PG2 6\nTotal_Patient_Agents 14", "PG2 6\nPG3 4\nTotal_Patient_Agents 18",
                    "PG2 0.5 1\n\n", "PG2 0.5 1\nPG3 0.5 0.5\n\n" },
            new[] { "Number_of_Resource_Groups 2", "Number_of_Resource_Groups 3",
                    "RG2 4\nTotal_Resource_Agents 8", "RG2 4\nRG3 4\nTotal_Resource_Agents 12",
                    "PG RG1 RG2\nPG1 1 0.5\nPG2 0.5 1", "PG RG1 RG2 RG3\nPG1 1 0.5 0.5\nPG2 0.5 1 0.5",
                    "RG2 0.5 1\n", "RG2 0.5 1\nRG3 0.5 0.5\n" },
        };

        [Theory]
        [MemberData(nameof(Other_Group_Counts))]
        public void Group_counts_may_differ_between_patients_resources_and_institutions(string[] pairs)
        {
            Scenario.Enter(text =>
            {
                for (int i = 0; i < pairs.Length; i += 2)
                    text = text.Replace(pairs[i], pairs[i + 1]);
                return text;
            });
            DATA dat = new DATA(3);
            Assert.Equal(5, dat.num_pg + dat.num_rg);
            dat.divider = 3000;
            new SIMULATION(3, dat, new Random(1), 1, 5);
            OPTIMIZATION sol = new OPTIMIZATION(dat);
            sol.Central_Optimization(3, dat, new SIMULATION(3, dat, new Random(1)));

            // Every patient group holds a plan, and every resource group can send capacity to
            // every patient group
            Assert.Equal(dat.num_pg * dat.num_t_opt, sol.Central_Opt_Model.Overall_Pat_Group_List.Count);
            foreach (P_Group pg in sol.Central_Opt_Model.Overall_Pat_Group_List)
                Assert.Equal(1, pg.Alt_CP_List.Sum(x => x.y_value), 6);
            foreach (I_Group ig in sol.Central_Opt_Model.Ins_Group_List)
                Assert.All(ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1), cg => Assert.Equal(dat.num_pg, cg.out_transfers_list.Count));
        }
    }
}
