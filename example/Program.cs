/*
 * Runs the DOE library from the command line on a small model. CalculateDesigns gives each design
 * parameter a column of codes, each code becomes a case, and ChangeCaseValue turns the codes into
 * target values; then one line is printed for each run. The order matters: CalculateDesigns may
 * rewrite the level and the run count through its ref arguments, and the cases must exist before
 * their values are set.
 */
using System;
using System.Collections.Generic;
using IXRANEX.Managed;
using IXRANEX.Managed.DAFUL.DOE;

namespace IXRANEX.Managed.DAFUL.DOE.Example
{
    // Does the host program's part: links two design parameters to its model objects, makes the
    // design table and prints the values run by run. Arguments: [DOEType] [level].
    class Program
    {
        static int Main(string[] args)
        {
            // A name outside DOEType makes Enum.Parse throw, and a non-numeric level makes
            // int.Parse throw; neither is caught.
            DOEType type = args.Length > 0 ? Enum.Parse<DOEType>(args[0]) : DOEType.Full_Factorial;
            int nLevel = args.Length > 1 ? int.Parse(args[1]) : 3;

            Document doc = new Document { FilePath = "model.dfl" };
            DesignPoint point = new DesignPoint { Document = doc, Point = new PointExpression(10, 0, 0), IsDesignParam = true };
            DesignVariable variable = new DesignVariable { Document = doc, Variable = new Variable(2), IsDesignParam = true };

            DOESimulationAttribute attribute = new DOESimulationAttribute { TypeOfDOE = type };
            attribute.DesignParameters = new DesignParameterInfo[]
            {
                new DesignParameterInfo { Target = point, TypeOfValue = DesignParameterInfo.ValueType.X, _Lower = 8, _Upper = 12, UseRun = true },
                new DesignParameterInfo { Target = variable, TypeOfValue = DesignParameterInfo.ValueType.None, _Lower = 1, _Upper = 3, UseRun = true }
            };

            // Starts from the attribute's default of 20 runs. The design table tests show
            // User_Define keeping this count, while the other types overwrite it.
            int nRun = (int)attribute._Run;
            Dictionary<DesignParameterInfo, List<int>> designs = DesignParameterInfo.CalculateDesigns(
                type, new List<DesignParameterInfo>(attribute.DesignParameters), ref nLevel, ref nRun);
            if (designs == null)
            {
                Console.WriteLine("No design table for {0} at level {1}.", type, nLevel);
                return 1;
            }
            // Stored so the attribute holds the level the table was made with; a parameter held by
            // an attribute recomputes its values from this level on later notices.
            attribute._Level = (uint)nLevel;
            foreach (KeyValuePair<DesignParameterInfo, List<int>> design in designs)
            {
                for (int n = 0; n < design.Value.Count; n++)
                {
                    design.Key.Cases.Add(new DesignParameterCase { Case = design.Value[n], RunIndex = n });
                }
                // With Full_Factorial at level 3, the point's X (current 10, bounds 8 to 12) turns
                // the codes -1, 0 and 1 into 8, 10 and 12, and the variable (current 2, bounds 1
                // to 3) into 1, 2 and 3, over nine runs.
                design.Key.ChangeCaseValue(DesignParameterInfo.GetCaseFormat(design.Value), attribute._Level);
            }

            DesignParameterInfo[] parameters = attribute.DesignParameters;
            int[] runs = attribute.RunIndexs;
            Console.WriteLine("{0}, level {1}: {2} runs", type, nLevel, attribute.GetCaseCount());
            Console.WriteLine("run\tX of point\tvariable");
            // RunIndexs and Values both leave out cases that do not run, so index n lines them up;
            // the runs are numbered from 1.
            for (int n = 0; n < runs.Length; n++)
            {
                Console.WriteLine("{0}\t{1}\t{2}", runs[n], parameters[0].Values[n], parameters[1].Values[n]);
            }
            return 0;
        }
    }
}
