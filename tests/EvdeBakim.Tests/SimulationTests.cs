/*
 * Runs the simulation alone with seed 1 on the shipped scenario, then checks what it leaves
 * behind. A full replication must write one report file, and every entering patient must end up
 * with exactly one selected plan. Hiring and firing on first-level capacity groupings must respect
 * the netting rules. A second run builds only the snapshot under changed resource supplies and
 * checks that each resource is contracted at most once, for period 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace EvdeBakim.Tests
{
    public class SimulationTests
    {
        [Fact]
        public void Replication_writes_its_report_and_every_entering_patient_holds_one_plan()
        {
            Scenario.Enter();
            DATA dat = new DATA(3);
            dat.divider = 3000;
            SIMULATION simp = new SIMULATION(3, dat, new Random(1), 1, 5);

            Assert.Single(Directory.GetFiles("Docs/Outputs", "P3_R1_*.csv"));
            var patients = simp.Sim_Model.Ins_List.SelectMany(x => x.Offered_CP_List).Select(x => x.the_pat).Distinct().ToList();
            for (int period = 1; period <= dat.num_t_sim; period++)
            {
                var entering = patients.FindAll(x => x.Entry_Period == period);
                // Every period admits the full tot_p_agents patients anew, 14 under the shipped
                // scenario.
                Assert.Equal(dat.tot_p_agents, entering.Count);
                // The plan referenced by selected_cpa must be the one alternative that carries the
                // Selection flag.
                Assert.All(entering, x => Assert.Same(x.selected_cpa, Assert.Single(x.Alt_CP_List, cp => cp.Selection)));
            }

            // Hire and fire netting: one direction at a time, no firing beyond the group's
            // capacity, and none whose lead time ends past the horizon
            foreach (CapGrouping cg in simp.Sim_Model.Ins_List.SelectMany(x => x.CapGrouping_list).Where(x => x.CG_Level == 1))
            {
                Assert.False(cg.Hiring > dat.epsilon && cg.Firing > dat.epsilon, cg._cg_ID);
                Assert.InRange(cg.Firing, 0, cg._Total_Cap + dat.epsilon);
                // With a lead time of 2 over 6 periods, a grouping in period 5 gives 4 + 2 = 6,
                // which reaches the horizon, so it must not fire.
                if (cg.Period - 1 + dat.std_LT_rg >= dat.num_t_sim)
                    Assert.Equal(0, cg.Firing);
            }
        }

        [Theory]
        [InlineData("Supply -0.25 3 3", "Supply -0.25 3 3")]
        // Agents that only arrive with the increase must not take the next group's places
        [InlineData("Supply -0.25 3 3", "Supply 0.25 3 3")]
        [InlineData("RG2 4\nTotal_Resource_Agents 8", "RG2 0\nTotal_Resource_Agents 4")]
        public async Task Snapshot_contracts_each_resource_once_for_period_one(string from, string to)
        {
            Scenario.Enter(text => text.Replace(from, to));
            DATA dat = new DATA(3);
            Task<SIMULATION> run = Task.Run(() => new SIMULATION(3, dat, new Random(1)));
            // The run is raced against a 60-second delay, so a snapshot that never finishes fails
            // the test instead of stalling it.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(60000)));
            SIMULATION snapshot = await run;

            for (int rg = 1; rg <= dat.num_rg; rg++)
            {
                var resources = snapshot.Sim_Model.Res_List.FindAll(x => x.RG_Type == rg);
                // Period-1 contracted capacity of a group equals its period-1 agent count times
                // the standard capacity. In the third case group 2 has no agents, so its total is
                // 0.
                Assert.Equal(dat.num_timely_rg_agents_r_t[rg - 1, 0] * dat.std_cap_rg, resources.Sum(x => x.Contracted_Res_Capacity_t[0]));
                Assert.All(resources, x => Assert.True(x.CC_List.Count <= 1));
                Assert.All(resources.SelectMany(x => x.CC_List), cc =>
                {
                    Assert.Equal(1, cc.Period);
                    Assert.Equal(1, cc.the_instant_group.CG_Level);
                    Assert.Equal(rg, cc.the_instant_group.CG_Type);
                });
            }
        }
    }
}
