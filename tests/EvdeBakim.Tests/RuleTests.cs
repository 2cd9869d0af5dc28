/*
 * Checks single rules of the program against the shipped scenario: what DATA reads, the unit
 * utility formulas and their switch at intervention periods, the level lookups, and the two
 * capacity checks of SIMSYSTEM. Each test calls Scenario.Enter before building DATA, so it starts
 * from a fresh folder holding the unedited file, or its own edit. The SIMSYSTEM tests build
 * institutions and capacity groupings without patients, then write capacities straight into the
 * groupings before asking for a decision.
 */
using System;
using System.Linq;
using Xunit;

namespace EvdeBakim.Tests
{
    public class RuleTests
    {
        [Fact]
        public void Data_reads_every_block_of_the_scenario_file_in_order()
        {
            Scenario.Enter();
            DATA dat = new DATA(3);

            Assert.Equal(3, dat.problem_ID);
            Assert.Equal("MOD", dat.Initial_Level_Coverage_Hospital_Care_Patients);
            Assert.Equal(4, dat.SimTime_Incentive_Hospital_Care_Institutions);
            Assert.Equal("HIGH", dat.Impact_Level_Incentive_Home_Care_Institutions);
            Assert.Equal(-0.25, dat.Impact_Level_Change_Resource_Supply);
            Assert.Equal(3, dat.OptTime_Change_Resource_Supply);
            // The two patient groups hold 8 and 6 agents, the 14 that the scenario's
            // Total_Patient_Agents line states.
            Assert.Equal(new[] { 8, 6 }, dat.num_pg_agents_p);
            Assert.Equal(new[] { 4, 4 }, dat.num_initial_rg_agents_r);
            Assert.Equal(2, dat.std_LT_rg);
            Assert.Equal(new[] { 1, 1 }, dat.num_ig_agents_i);
            Assert.Equal(new[] { 2.0, 1.0 }, dat.std_cr_c);
            // Indices are zero-based, so [2, 2] is the third row and third column of the table.
            Assert.Equal(0.8, dat.Cap_Req_Coeff_Fn_j[2, 2]);
            Assert.Equal(2, dat.Res_Comp_Fn_l[2, 1]);
            Assert.Equal(0.5, dat.U_r_i_mismatch_rg_ig[1, 0]);
            Assert.Equal(0.25, dat.Ur_low_homecare_incentive_l[2]);
            Assert.Equal(1.25, dat.Ui_low_hospital_incentive_l[0]);
            Assert.Equal(6, dat.num_t_sim);
            Assert.Equal(new[] { 1, 2, 3 }, new[] { dat.PP_Seq, dat.IP_Seq, dat.RP_Seq });
            Assert.Equal(1000, dat.Big_M3);
            // The supply table keeps the initial count before the change period and takes the
            // changed, truncated count from it on
            Assert.Equal(4, dat.num_timely_rg_agents_r_t[0, 1]);
            // Index 2 is period 3, the change period read above: 4 × (1 − 0.25) = 3, while index
            // 1, period 2, still holds the initial 4.
            Assert.Equal(3, dat.num_timely_rg_agents_r_t[0, 2]);
        }

        [Fact]
        public void Utilities_switch_from_initial_to_impact_level_at_the_intervention_period()
        {
            Scenario.Enter();
            DATA dat = new DATA(3);

            // Patient group 1 at institution 1 with resource group 2: mismatches 0.5 + 1
            Assert.Equal(1.5 + 2, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", 0, 0, 1, 0, 0, dat, 2));
            // The initial coverage level MOD adds 2 and the impact level HIGH adds 3. In Opt mode
            // period 3 already takes the impact level, while Sim mode at the same period still
            // adds 2, so the two modes switch at different periods.
            Assert.Equal(1.5 + 3, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", 0, 0, 1, 0, 0, dat, 3));
            Assert.Equal(1.5 + 2, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", 0, 0, 1, 0, 0, dat, 3));
            // A mode that is neither Opt nor Sim takes the impact level even at period 1.
            Assert.Equal(1.5 + 3, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Other", 0, 0, 1, 0, 0, dat, 1));
            // Other index choices reach entries where the coverage term is 0.5 or nothing, and
            // only the mismatch sum of 1.5 remains.
            Assert.Equal(1.5 + 0.5, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", 0, 0, 1, 1, 2, dat, 2));
            Assert.Equal(1.5, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", 0, 0, 1, 2, 0, dat, 2));
            // Institutions add contracting incentives, resources add resource incentives
            Assert.Equal(1 + 0.5 + 1.25, dat.Calculate_Institutions_Unit_Cap_Flow_Utility("Opt", 0, 0, 1, 0, 0, dat, 2));
            Assert.Equal(1 + 0.5 + 2.5, dat.Calculate_Resources_Unit_Cap_Flow_Utility("Sim", 0, 1, 0, 1, 0, dat, 4));
            // On the patient scale 4.5 becomes 0.9, a division by 5. A type name that is not
            // recognised gives 0 rather than an error.
            Assert.Equal(0.9, dat.Normalize_Unit_Utilities(dat, 4.5, "patient"));
            Assert.Equal(0, dat.Normalize_Unit_Utilities(dat, 4.5, "other"));

            // With the impact level set to NONE, period 3 in Opt mode adds no coverage term at
            // all.
            Scenario.Enter(text => text.Replace("Coverage_Hospital_Care_Patients MOD HIGH", "Coverage_Hospital_Care_Patients MOD NONE"));
            dat = new DATA(3);
            Assert.Equal(1.5, dat.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", 0, 0, 1, 0, 0, dat, 3));
        }

        [Fact]
        public void Efficiency_and_competition_levels_take_the_first_upper_bound_reached_else_minus_one()
        {
            Scenario.Enter();
            DATA dat = new DATA(3);

            // A value of 1.0 still falls in level 2, so an upper bound counts as reached when
            // equalled. A value of 1.01 passes every bound and gives −1.
            Assert.Equal(0, dat.Calculate_Efficiency_Gain_Level(dat, 0.3, 0));
            Assert.Equal(1, dat.Calculate_Efficiency_Gain_Level(dat, 0.45, 0));
            Assert.Equal(2, dat.Calculate_Efficiency_Gain_Level(dat, 1.0, 0));
            Assert.Equal(-1, dat.Calculate_Efficiency_Gain_Level(dat, 1.01, 0));
            Assert.Equal(1, dat.Calculate_Competition_Level(dat, 0.9, 0));
            Assert.Equal(2, dat.Calculate_Competition_Level(dat, 4.0 / 3, 0));
            Assert.Equal(-1, dat.Calculate_Competition_Level(dat, 2.5, 0));
        }

        /// <summary>
        /// The first assertion of the imposed-selection test relies on this system holding no
        /// capacity that could serve even one patient.
        /// </summary>
        static SIMSYSTEM Empty_System(DATA dat)
        {
            SIMSYSTEM sys = new SIMSYSTEM(dat, 1);
            sys.Create_Institution_Agents_and_CapGroupings(dat);
            return sys;
        }

        // Sets the period 1 capacity of plan type c at every institution, in resource group 1
        static void Set_Capacity(SIMSYSTEM sys, int c, double total, double utilized)
        {
            foreach (Institution ins in sys.Ins_List)
            {
                // Index order is period, plan type, resource group and grouping, all zero-based,
                // so this is period 1, plan type c, resource group 1 and the first grouping.
                ins.CapGrouping_array_t_c_rg_cg[0, c - 1, 0, 0]._Total_Cap = total;
                ins.CapGrouping_array_t_c_rg_cg[0, c - 1, 0, 0]._Utilized_Cap = utilized;
            }
        }

        [Fact]
        public void Imposed_selection_restricts_to_the_only_servable_type_or_flags_too_few()
        {
            Scenario.Enter();
            DATA dat = new DATA(3);
            SIMSYSTEM sys = Empty_System(dat);

            // The results are −1 when there is too little capacity, 1 or 2 when only that plan
            // type can still serve, and 0 when both types can serve and nothing is imposed.
            Assert.Equal(-1, sys.Decide_Imposed_Selection(dat, 1, 1));
            Set_Capacity(sys, 1, 40, 0);
            Assert.Equal(1, sys.Decide_Imposed_Selection(dat, 14, 1));
            Set_Capacity(sys, 2, 20, 0);
            Assert.Equal(0, sys.Decide_Imposed_Selection(dat, 14, 1));
            // Hospital capacity that is fully used counts as none, so home care, type 2, becomes
            // the only servable type.
            Set_Capacity(sys, 1, 40, 40);
            Assert.Equal(2, sys.Decide_Imposed_Selection(dat, 14, 1));
            // Whole patients per institution: 5 units of hospital care serve 2 patients at each
            Set_Capacity(sys, 2, 0, 0);
            Set_Capacity(sys, 1, 5, 0);
            Assert.Equal(1, sys.Decide_Imposed_Selection(dat, 4, 1));
            // With a hospital requirement of 2, floor(5 / 2) = 2 patients at each of the two
            // institutions leaves room for 4, so 5 entering patients are flagged as too many.
            Assert.Equal(-1, sys.Decide_Imposed_Selection(dat, 5, 1));
        }

        [Fact]
        public void Plan_check_gives_excluded_infeasible_or_feasible()
        {
            Scenario.Enter();
            DATA dat = new DATA(3);
            SIMSYSTEM sys = Empty_System(dat);
            sys.Create_Entering_Pat_Agents_CPAs_CRs_t(dat, 1);
            Patient pat = sys.Entering_Patients[0];
            CarePlanAlt hospital = pat.Alt_CP_List.Find(x => x.CPA_Type == 1 && x.the_ins.IG_Type == 1);
            CarePlanAlt home = pat.Alt_CP_List.Find(x => x.CPA_Type == 2 && x.the_ins.IG_Type == 1);
            Random rnd = new Random(1);

            // The results follow the test's name: 1 excluded, 2 infeasible, 3 feasible. The last
            // argument takes the codes of Decide_Imposed_Selection. Imposing 1 excludes the home
            // plan, imposing 2 excludes the hospital plan, and with 0 the hospital plan finds no
            // capacity and is infeasible.
            Assert.Equal(1, sys.Check_Imposition_and_Feasibility_of_CPA(home, dat, 1, rnd, 1));
            Assert.Equal(1, sys.Check_Imposition_and_Feasibility_of_CPA(hospital, dat, 1, rnd, 2));
            Assert.Equal(2, sys.Check_Imposition_and_Feasibility_of_CPA(hospital, dat, 1, rnd, 0));
            // The free capacity adds up over the resource groups of the plan's institution and type
            Institution ins = hospital.the_ins;
            ins.CapGrouping_array_t_c_rg_cg[0, 0, 0, 0]._Total_Cap = 1;
            ins.CapGrouping_array_t_c_rg_cg[0, 0, 1, 0]._Total_Cap = 1.5;
            ins.CapGrouping_array_t_c_rg_cg[0, 0, 1, 0]._Utilized_Cap = 1;
            // Free capacity is 1 + (1.5 − 1) = 1.5, below the requirement of 2, so the plan is
            // infeasible even when −1 is passed.
            Assert.Equal(2, sys.Check_Imposition_and_Feasibility_of_CPA(hospital, dat, 1, rnd, -1));
            // At efficiency level 3 the requirement of 2 shrinks to 1.6
            sys.Ins_Efficiency_Gains_Levels_ig_t[0, 0] = 2;
            ins.CapGrouping_array_t_c_rg_cg[0, 0, 1, 0]._Utilized_Cap = 0.9;
            // Free capacity is now 1 + (1.5 − 0.9) = 1.6, which meets the shrunken requirement of
            // 1.6 exactly, so the plan is feasible.
            Assert.Equal(3, sys.Check_Imposition_and_Feasibility_of_CPA(hospital, dat, 1, rnd, -1));
            // Imposing type 1 leaves the hospital plan in play, so it stays feasible.
            Assert.Equal(3, sys.Check_Imposition_and_Feasibility_of_CPA(hospital, dat, 1, rnd, 1));
        }
    }
}
