// Stand-in for IBM CPLEX's .NET API (namespaces ILOG.Concert and ILOG.CPLEX), which no registry
// serves. It holds only the members EvdeBakim calls and hands every model to the linear solver of
// Google OR-Tools, on its SCIP backend, so every value comes from solving the model that was built.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Google.OrTools.LinearSolver;

namespace ILOG.Concert
{
    public enum NumVarType { Float }

    public interface INumVar { }

    public interface IObjective { }

    public interface ILinearNumExpr
    {
        void AddTerm(double coef, INumVar var);
    }
}

namespace ILOG.CPLEX
{
    using ILOG.Concert;

    class NumVar : INumVar
    {
        public Variable Var;
    }

    class LinearNumExpr : ILinearNumExpr
    {
        // Terms on the same variable add up
        public Dictionary<Variable, double> Terms = new Dictionary<Variable, double>();

        public void AddTerm(double coef, INumVar var)
        {
            Variable v = ((NumVar)var).Var;
            Terms.TryGetValue(v, out double old);
            Terms[v] = old + coef;
        }
    }

    class Objective : IObjective { }

    public class Cplex
    {
        public enum DoubleParam { TiLim, EpGap, WorkMem }

        public enum Status { Optimal, Feasible, Infeasible, Unknown, Unbounded, InfeasibleOrUnbounded, Error }

        Solver solver = Solver.CreateSolver("SCIP");
        double time_limit = 1e9;    // seconds
        double mip_gap = 1e-4;      // relative
        Solver.ResultStatus result = Solver.ResultStatus.NOT_SOLVED;

        // double.MaxValue and double.MinValue stand for an open side
        static double Open(double bound)
        {
            if (bound >= double.MaxValue) return double.PositiveInfinity;
            if (bound <= double.MinValue) return double.NegativeInfinity;
            return bound;
        }

        public INumVar NumVar(double lb, double ub, NumVarType type, string name)
        {
            return new NumVar { Var = solver.MakeNumVar(Open(lb), Open(ub), name) };
        }

        public INumVar BoolVar(string name)
        {
            return new NumVar { Var = solver.MakeBoolVar(name) };
        }

        public ILinearNumExpr LinearNumExpr()
        {
            return new LinearNumExpr();
        }

        public void AddRange(double lb, ILinearNumExpr expr, double ub)
        {
            Constraint range = solver.MakeConstraint(Open(lb), Open(ub));
            foreach (KeyValuePair<Variable, double> term in ((LinearNumExpr)expr).Terms)
                range.SetCoefficient(term.Key, term.Value);
        }

        public void AddEq(double value, ILinearNumExpr expr) { AddRange(value, expr, value); }

        public void AddEq(ILinearNumExpr expr, double value) { AddRange(value, expr, value); }

        public void AddLe(ILinearNumExpr expr, double value) { AddRange(double.MinValue, expr, value); }

        public void AddGe(ILinearNumExpr expr, double value) { AddRange(value, expr, double.MaxValue); }

        public IObjective AddMaximize(ILinearNumExpr expr, string name)
        {
            Google.OrTools.LinearSolver.Objective objective = solver.Objective();
            objective.Clear();
            foreach (KeyValuePair<Variable, double> term in ((LinearNumExpr)expr).Terms)
                objective.SetCoefficient(term.Key, term.Value);
            objective.SetMaximization();
            return new Objective();
        }

        public void ExportModel(string path)
        {
            // The model is always written in LP format whatever the file name, unlike CPLEX, whose
            // ExportModel picks the format from the file's extension.
            File.WriteAllText(path, solver.ExportModelAsLpFormat(false));
        }

        // WorkMem has no counterpart and is accepted
        public void SetParam(DoubleParam param, double value)
        {
            if (param == DoubleParam.TiLim) time_limit = value;
            if (param == DoubleParam.EpGap) mip_gap = value;
        }

        // The start is handed on as a solution hint
        public void AddMIPStart(INumVar[] vars, double[] values)
        {
            solver.SetHint(vars.Select(x => ((NumVar)x).Var).ToArray(), values);
        }

        public bool Solve()
        {
            MPSolverParameters parameters = new MPSolverParameters();
            parameters.SetDoubleParam(MPSolverParameters.DoubleParam.RELATIVE_MIP_GAP, mip_gap);
            solver.SetTimeLimit((long)(time_limit * 1000));
            result = solver.Solve(parameters);
            return Has_Solution();
        }

        bool Has_Solution()
        {
            return result == Solver.ResultStatus.OPTIMAL || result == Solver.ResultStatus.FEASIBLE;
        }

        // Values can only be read from a solution
        void Require_Solution()
        {
            if (!Has_Solution()) throw new InvalidOperationException("No solution exists: " + GetStatus());
        }

        // NOT_SOLVED is what the time limit leaves when no solution was found
        public Status GetStatus()
        {
            switch (result)
            {
                case Solver.ResultStatus.OPTIMAL: return Status.Optimal;
                case Solver.ResultStatus.FEASIBLE: return Status.Feasible;
                case Solver.ResultStatus.INFEASIBLE: return Status.Infeasible;
                case Solver.ResultStatus.UNBOUNDED: return Status.Unbounded;
                case Solver.ResultStatus.NOT_SOLVED: return Status.Unknown;
                default: return Status.Error;
            }
        }

        public double GetValue(INumVar var)
        {
            Require_Solution();
            return ((NumVar)var).Var.SolutionValue();
        }

        public double[] GetValues(INumVar[] vars)
        {
            return vars.Select(x => GetValue(x)).ToArray();
        }

        public double GetObjValue()
        {
            Require_Solution();
            return solver.Objective().Value();
        }

        public double BestObjValue
        {
            get { return solver.Objective().BestBound(); }
        }

        public double MIPRelativeGap
        {
            get { return Math.Abs(BestObjValue - GetObjValue()) / (1e-10 + Math.Abs(GetObjValue())); }
        }

        // A clock in seconds
        public double CplexTime
        {
            get { return Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency; }
        }

        public void WriteSolution(string path)
        {
            // The file is plain text, an objective line and then one name and value line for each
            // variable, unlike CPLEX, which writes its solution as an XML solution file.
            List<string> lines = new List<string>();
            lines.Add("objective " + GetObjValue());
            foreach (Variable v in solver.variables())
                lines.Add(v.Name() + " " + v.SolutionValue());
            File.WriteAllLines(path, lines);
        }
    }
}
