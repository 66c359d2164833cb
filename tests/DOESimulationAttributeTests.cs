/*
 * Checks DOESimulationAttribute through its public members: how notices from performance-index
 * targets are passed up to the object holding it, and its defaults. It also checks its lookups of
 * parameters, runs and files, its XML round trip, and the move of an older document's private
 * lists into its collections. The notice test hangs the attribute under a HostObject, which
 * records each reason it receives.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXRANEX.Managed.DAFUL.DOE;
using Xunit;

namespace IXRANEX.Managed.DAFUL.DOE.Tests
{
    public class DOESimulationAttributeTests
    {
        [Fact]
        public void ThePerformanceIndexTellsTheAttributeWhenItsTargetGoes()
        {
            HostObject host = new HostObject();
            Function function = new Function { IsPerformanceIndex = true };
            UserSubroutine.Result result = new UserSubroutine.Result();
            PerformanceIndexInfo byFunction = new PerformanceIndexInfo { Target = function };
            PerformanceIndexInfo byResult = new PerformanceIndexInfo { Target = new Reference { Prototype = result } };
            // No variable holds the attribute, so the notices can reach the host only through it;
            // the test thus also shows that setting PerformanceIndexs links each index to the
            // attribute.
            new DOESimulationAttribute { Container = host }.PerformanceIndexs = new[] { byFunction, byResult };

            byFunction.LinkRequestUpdate(function, new LinkEventArgs(NotifyReason.NameChanged));
            byFunction.LinkRequestUpdate(function, new LinkEventArgs(NotifyReason.BeDeleted));
            // The Reference is followed to its Prototype. That Result is not a performance index,
            // so even a rename is passed up as BeDeleted.
            byResult.LinkRequestUpdate(byResult.Target, new LinkEventArgs(NotifyReason.NameChanged));
            function.IsPerformanceIndex = false;
            // Once the Function stops being a performance index, a plain ValueChange is also
            // passed up as BeDeleted, which is the fourth entry expected.
            byFunction.LinkRequestUpdate(function, new LinkEventArgs(NotifyReason.ValueChange));

            Assert.Equal(new[] { NotifyReason.NameChanged, NotifyReason.BeDeleted, NotifyReason.BeDeleted, NotifyReason.BeDeleted }, host.Told);
        }

        [Fact]
        public void TheAttributeFindsItsParametersRunsAndFiles()
        {
            DOESimulationAttribute attribute = new DOESimulationAttribute();
            Document model = new Document { FilePath = "/models/car.dfl" };
            DesignPoint point = new DesignPoint { Document = model };
            DesignVariable variable = new DesignVariable { Document = new Document { FilePath = "/models/arm.dfl" } };
            Function function = new Function { Document = model };
            DesignParameterInfo unused = new DesignParameterInfo { Target = point, TypeOfValue = DesignParameterInfo.ValueType.Y };
            DesignParameterInfo x = new DesignParameterInfo { Target = point, UseRun = true };
            DesignParameterInfo value = new DesignParameterInfo { Target = new Reference { Prototype = variable }, TypeOfValue = DesignParameterInfo.ValueType.None, UseRun = true };
            PerformanceIndexInfo pi = new PerformanceIndexInfo { Target = function };
            x.Cases.AddRange(new[] { new DesignParameterCase { RunIndex = 0 }, new DesignParameterCase { RunIndex = 1, IsRun = false }, new DesignParameterCase { RunIndex = 2 } });

            // The defaults of a new attribute: Parameter_Study, level 2, 20 runs, and both graphic
            // files and the simulation result path switched on.
            Assert.Equal(new object[] { DOEType.Parameter_Study, 2u, 20.0, true, true },
                new object[] { attribute.TypeOfDOE, attribute._Level, attribute._Run, attribute.UseCreateGraphicFile, attribute.UseSimResultPath });
            // An attribute without parameters counts 0 cases.
            Assert.Equal(0, attribute.GetCaseCount());
            attribute.DesignParameters = new[] { unused, x, value };
            attribute.PerformanceIndexs = new[] { pi };

            // x was given no TypeOfValue yet is found for X, so X is the default. A parameter is
            // matched by both its target and its value type, so Z finds none, although two
            // parameters link the point.
            Assert.Same(x, attribute.FindDP(point, DesignParameterInfo.ValueType.X));
            Assert.Null(attribute.FindDP(point, DesignParameterInfo.ValueType.Z));
            Assert.Same(pi, attribute.FindPI(function));
            Assert.Null(attribute.FindPI(point));
            // Of x's three cases, the one with IsRun false is left out, giving 2. RunIndexs lists
            // the others from 1, so RunIndex 0 and 2 become 1 and 3.
            Assert.Equal(2, attribute.GetCaseCount());
            Assert.Equal(new[] { 1, 3 }, attribute.RunIndexs);
            // Files come in the order their targets are met, with the Reference followed to the
            // variable's document. car.dfl, shared by several targets, appears once.
            Assert.Equal(new[] { "/models/car.dfl", "/models/arm.dfl" }, attribute.GetAllFiles());
            // Path is the file name alone, and FullPath is the whole path of the target's
            // document.
            Assert.Equal("arm.dfl", value.Path);
            Assert.Equal("/models/arm.dfl", value.FullPath);
            variable.Document = null;
            // One target without a document makes the whole list null rather than shorter.
            Assert.Null(attribute.GetAllFiles());
        }

        [Fact]
        public void TheSettingsAreWrittenToXmlAndReadBack()
        {
            DOESimulationAttribute attribute = new DOESimulationAttribute { TypeOfDOE = DOEType.Orthogonal_Array, _Level = 3, _Run = 9, _ResultPath = "results",
                UseSimResultPath = false, UseAppendDateAndTime = true, UseCreateGraphicFile = false, UseCreateModel = true };
            // Both targets are Linker objects, and the reads below check that they come back as
            // that type.
            DesignParameterInfo dp = new DesignParameterInfo { Target = new Linker<ObjectBase>(), TypeOfValue = DesignParameterInfo.ValueType.Y,
                _Lower = -1, _Upper = 2, UseRun = true };
            dp.Cases.Add(new DesignParameterCase { Case = 1, RunIndex = 4, Value = 2, IsRun = false, IsInput = true });
            attribute.DesignParameters = new[] { dp };
            attribute.PerformanceIndexs = new[] { new PerformanceIndexInfo { Target = new Linker<ObjectBase>(), TypeOfResult = ResultType.RMS,
                MinimumTime = 0.5, MaximumTime = 3, UseDown = true, Weight_Factor = 0.25 } };
            XmlSerializer serializer = new XmlSerializer(typeof(DOESimulationAttribute));
            StringWriter written = new StringWriter();
            serializer.Serialize(written, attribute);

            DOESimulationAttribute read = (DOESimulationAttribute)serializer.Deserialize(new StringReader(written.ToString()));
            StringWriter rewritten = new StringWriter();
            serializer.Serialize(rewritten, read);

            // Writing the read attribute again must give the same XML, so no setting is lost or
            // changed on the way.
            Assert.Equal(written.ToString(), rewritten.ToString());
            Assert.Equal(new object[] { DOEType.Orthogonal_Array, 3u, 9.0, "results", false, true, false, true },
                new object[] { read.TypeOfDOE, read._Level, read._Run, read._ResultPath, read.UseSimResultPath, read.UseAppendDateAndTime, read.UseCreateGraphicFile, read.UseCreateModel });
            DesignParameterInfo readDP = Assert.Single(read.DesignParameters);
            Assert.Equal(new object[] { DesignParameterInfo.ValueType.Y, -1.0, 2.0, true }, new object[] { readDP.TypeOfValue, readDP._Lower, readDP._Upper, readDP.UseRun });
            Assert.IsType<Linker<ObjectBase>>(readDP.Target);
            // Reading also links the parameter back to the read attribute as its Container.
            Assert.Same(read, readDP.Container);
            DesignParameterCase readCase = Assert.Single(readDP.Cases);
            Assert.Equal(new object[] { 1, 4, 2.0, false, true }, new object[] { readCase.Case, readCase.RunIndex, readCase.Value, readCase.IsRun, readCase.IsInput });
            PerformanceIndexInfo readPI = Assert.Single(read.PerformanceIndexs);
            Assert.Equal(new object[] { ResultType.RMS, 0.5, 3.0, true, 0.25 }, new object[] { readPI.TypeOfResult, readPI.MinimumTime, readPI.MaximumTime, readPI.UseDown, readPI.Weight_Factor });
            Assert.IsType<Linker<ObjectBase>>(readPI.Target);
        }

        [Fact]
        public void TheListsOfAnOlderDocumentAreMovedIntoTheCollections()
        {
            DOESimulationAttribute attribute = new DOESimulationAttribute();
            DesignParameterInfo dp = new DesignParameterInfo();
            PerformanceIndexInfo pi = new PerformanceIndexInfo();
            // These private fields hold the lists as an older document stores them. GetField gives
            // null if either field is renamed, and the test then fails with a
            // NullReferenceException on SetValue.
            FieldInfo oldDPs = typeof(DOESimulationAttribute).GetField("m_lstDesignParam", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo oldPIs = typeof(DOESimulationAttribute).GetField("m_lstPerformaceIndex", BindingFlags.NonPublic | BindingFlags.Instance);
            oldDPs.SetValue(attribute, new List<Child<DesignParameterInfo, LinkContainer.Update>> { new Child<DesignParameterInfo, LinkContainer.Update> { Object = dp } });
            oldPIs.SetValue(attribute, new List<Child<PerformanceIndexInfo, LinkContainer.Update>> { new Child<PerformanceIndexInfo, LinkContainer.Update> { Object = pi } });

            ((IDeserializationCallback)attribute).OnDeserialization(null);

            // After the explicitly implemented callback, each old item sits in the matching
            // collection, linked to the attribute as its Container, and both old fields are null.
            Assert.Equal(new[] { dp }, attribute.DesignParameters);
            Assert.Equal(new[] { pi }, attribute.PerformanceIndexs);
            Assert.Same(attribute, dp.Container);
            Assert.Same(attribute, pi.Container);
            Assert.Null(oldDPs.GetValue(attribute));
            Assert.Null(oldPIs.GetValue(attribute));
        }
    }
}
