using System;
namespace EvdeBakim
{
    class MAIN
    {
        static void Main(string[] args)
        {            
            int problem_class = 3;
            DATA dat = new DATA(problem_class);
            int REP = 1;
            int numberofIterations = 5;
            // Set on the shared DATA object before any SIMULATION or OPTIMIZATION is built from
            // it.
            dat.divider = 3000;

            SIMULATION simp = null;


            Console.WriteLine("... Loading Data for Problem : " + problem_class);
            Random rnd;
            
            for (; REP <= numberofIterations; REP++)
            {
                Console.WriteLine("SIMULATION (Rep: " + REP + ") is in Progress");
                // Seeding with the replication number makes each of the five runs reproducible and
                // distinct from the others.
                rnd = new Random(REP); 
                simp = new SIMULATION(problem_class, dat, rnd, REP, numberofIterations);                
                // The object is only constructed and then dropped, so each replication does its
                // work inside the constructor.
                simp = null;
                Console.WriteLine("\n\n\n\n\n\n\n\n\n\n\n\n\n\n");
            }


            // Seed 1 gives the same random stream as the first replication, but through a
            // different constructor overload.
            rnd = new Random(1);
            simp = new SIMULATION(problem_class, dat, rnd);


            OPTIMIZATION sol = new OPTIMIZATION(dat);
            Console.WriteLine(" ");
            Console.WriteLine("                    ...........................");
            Console.WriteLine("Central Optimization Model is in Progress"); 
            // Both optimization steps receive this last simulation, called in this order.
            sol.Central_Optimization(problem_class, dat, simp);
            sol.Optimization_Framework(problem_class,dat,simp);


        }
    }
}
