/*
 * Exercises the base framework with xUnit: parameters and their XML round trip, registries, list
 * and composite groups, conditions driving a processor, the hypercube, a statistics journal, an
 * external program wrapper and Excel export. Each test builds its objects in memory, writes them
 * to a file from TempFile where one is involved, reads them back and compares. The tests share
 * little state, but HyperCubeClassification sets the static HyperCube.File and loads
 * HyperCube.Instance, and XmlAttributesAreReadAsWritten swaps the thread culture and restores it
 * in a finally block. The nested Node, Width and Shell classes are minimal concrete subclasses of
 * generic framework types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.Units.Quantities;
using Xunit;

namespace Lorlevex.TeDy.Tests
{
    public class BaseTests
    {
        /// <summary>
        /// Each call creates a new directory named by a fresh GUID under "scratch" beside the test
        /// assembly, so tests that use the same file name never collide. The directory is left in
        /// place afterwards.
        /// </summary>
        static string TempFile(string name)
        {
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scratch", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        static IEnumerable<Parameter> Load(string file)
        {
            // The root element's "Parameters" sequence is read, and ToList materializes it so
            // callers get a finished list rather than a deferred query.
            return XElement.Load(file).ExtractSequence<Parameter>(new FileInfo(file), "Parameters").ToList();
        }

        [Fact]
        public void ParametersFileRoundTrip()
        {
            // The unit is later checked with Assert.Same, so reloading must resolve to this very
            // unit instance, not to an equal copy.
            var rho = new PScalar<double>("Rho", "Плотность") { Value = 0.5, Unit = MassDensity.GramPerCubicCentiMeter };
            var t = new PVector<double>("T");
            t.Add(300, 400.5);
            var m = new PMatrix<int>("M");
            m.InitializeByCopy(new[,] { { 1, 2 }, { 3, 4 } });
            var d = new PDictionary<int, double>("D");
            d.Add(1, 0.25);
            d.Add(2, 1.5);
            var source = new ParameterGroup("G");
            source.Add(new Parameter[] { rho, t, m, d });
            var file = TempFile("parameters.xml");
            // The root name "Parameters" is the one Load reads back.
            source.ParametersCollectionToXml("Parameters").Save(file);

            // A fresh group with the same id receives the reloaded parameters, and the set wraps
            // it so lookups go through ParameterSet.Search.
            var group = new ParameterGroup("G");
            group.Add(Load(file));
            var set = new ParameterSet("S");
            set.Add(group);

            var rho2 = (PScalar<double>)set.Search("Rho");
            Assert.Equal(0.5, rho2.Value);
            Assert.Equal("Плотность", rho2.Label);
            Assert.Same(MassDensity.GramPerCubicCentiMeter, rho2.Unit);
            Assert.Equal(new[] { 300, 400.5 }, ((PVector<double>)set.Search("T")).ToArray());
            // Row 1, column 0 of {{1,2},{3,4}} is 3, so the indexer takes [row, column].
            Assert.Equal(3, ((PMatrix<int>)set.Search("M"))[1, 0]);
            Assert.Equal(1.5, ((PDictionary<int, double>)set.Search("D"))[2]);
            // Re-serializing the loaded group must give exactly the saved text, so the round trip
            // loses nothing that shows in the XML.
            Assert.Equal(XElement.Load(file).ToString(), group.ParametersCollectionToXml("Parameters").ToString());
            group.Add(new PScalar<string>("Phase") { Value = "GAS" });
            // A second "Phase" holding "LIQ" is attached while one holding "GAS" is already
            // present; the assertion requires that the found Phase still has a null DefaultValue.
            group.AttachToCollection(group, new Parameter[] { new PScalar<string>("Phase") { Value = "LIQ" } });
            Assert.Null(((PScalar<string>)set.Search("Phase")).DefaultValue);
            var m2 = (PMatrix<int>)set.Search("M");
            // Two row names and three column names replace the 2×2 size: Height follows the row
            // names (2) and Width the column names (3).
            m2.Initialize(new[] { "r1", "r2" }, new[] { "c1", "c2", "c3" });
            Assert.Equal(new[] { 2, 3 }, new[] { m2.Height, m2.Width });

            var bounds = new PDoubleBounds(new PScalar<double>("X") { Value = 2.5 }) { LeftBound = 1, RightBound = 4 };
            var bounds2 = new PDoubleBounds(new PScalar<double>("X"));
            // The serialized bounds and value are applied to a second instance whose scalar has no
            // value, and all three come back in order left, right, value: 1, 4, 2.5.
            Assert.True(bounds2.SetDataByXml(bounds.SerializeToXml()));
            Assert.Equal(new[] { 1, 4, 2.5 }, new[] { bounds2.LeftBound, bounds2.RightBound, bounds2.Value });
        }

        class Node : Composite<Node>
        {
            /// <summary>
            /// Ids and labels go straight to the base constructor; there is no other behaviour.
            /// </summary>
            public Node(string id = null, string label = null) : base(id, label) { }
        }

        class Width : PScalar<double>
        {
            /// <summary>
            /// Being declared in the test assembly, this type can only be named by its
            /// assembly-qualified name.
            /// </summary>
            public Width(string id, string label = null) : base(id, label) { }
        }

        [Fact]
        public void GroupsRegistriesAndComposites()
        {
            var registry = new Registry<PScalar<int>>("Registry");
            var removed = new List<string>();
            registry.Removed += (g, e) => removed.Add(e.Id);
            // Each predicate returns true, yet the second "a" is still refused, so duplicate ids
            // are rejected whatever the predicate says. "b" (Order 2) is added before "a" (Order
            // 1), and enumeration still gives "a,b": items are ordered by Order, not by when they
            // were added.
            Assert.True(registry.Add(new PScalar<int>("b") { Order = 2 }, _ => true));
            Assert.True(registry.Add(new PScalar<int>("a") { Order = 1 }, _ => true));
            Assert.False(registry.Add(new PScalar<int>("a"), _ => true));
            Assert.Equal("a,b", string.Join(",", registry.Select(e => e.Id)));
            Assert.True(registry.Remove("a"));
            // The Removed handler ran exactly once, for the one removal.
            Assert.Equal(new[] { "a" }, removed);
            registry.LogRegistryStatistics();

            var list = new ListGroup<PScalar<int>>("L");
            // Both scalars share the id "x", and the second is disabled. The group's Count()
            // reports both, while enumeration yields one item, and the indexer returns the enabled
            // one with value 1.
            list.Add(new PScalar<int>("x") { Value = 1 }, new PScalar<int>("x") { Value = 2, IsEnabled = false });
            Assert.Equal(2, list.Count());
            Assert.Single(list);
            Assert.Single(list.ToList());
            Assert.Equal(1, list["x"].Value);
            Assert.Same(DataGroups.Test, DataGroups.Get(DataGroupId.Test));

            // A tracked scalar's change is recorded once, in the group's "@" dictionary and in a bound vector.
            var tracked = new PScalar<double>("S") { Tracking = true };
            var pg = new ParameterGroup("PG");
            pg.Add(tracked);
            tracked.Value = 310;
            // The tracking dictionary is stored in the owning group under the scalar's id prefixed
            // with "@", keyed by time.
            Assert.Equal(new[] { 310.0 }, ((PDictionary<DateTime, double>)pg["@S"]).Values);
            var history = new PVector<double>("V") { AutoCatchScalarValues = true };
            history.BindScalar(tracked);
            tracked.Value = 300;
            tracked.Value = 400;
            // Only values set after BindScalar are caught: 300 and 400 are appended, the earlier
            // 310 is not, and removing 300 by value leaves [400].
            history.Remove(300);
            Assert.Equal(new[] { 400.0 }, history);

            var root = new Node("root");
            var child = new Node("child");
            var leaf = new Node("leaf");
            root.Add(child);
            child.Add(leaf);
            // The parameter sits on root, yet leaf finds it through GetParameter, so the lookup
            // reaches ancestors.
            root.Parameters.Add(new PScalar<double>("P") { Value = 7 });
            Assert.Same(leaf, root.Find("leaf"));
            // Tier counts depth from root: root is 0, child 1, leaf 2.
            Assert.Equal(2, leaf.Tier);
            Assert.Same(root, leaf.Root);
            // Every descendant is listed in depth order (child, then leaf), and root itself is
            // excluded.
            Assert.Equal(new[] { child, leaf }, root.TotalSubElements());
            Assert.Equal(7, leaf.GetParameter<PScalar<double>>("P").Value);

            var tree = new CompositeGroup<Parameter>("Tree");
            tree.Add(new CompositeGroup<Parameter>("Sub"));
            tree.Find("Sub").Items.Add(new PScalar<int>("I"));
            // The count is 1 although Sub also holds the scalar "I", so it counts sub-groups and
            // not their Items.
            Assert.Equal(1, tree.TotalSubElementCount());
            // Initializing the tree must also initialize the nested group.
            Assert.True(tree.Initialize());
            Assert.True(tree.Find("Sub").IsInitialized);
        }

        [Fact]
        public void ProcessorRunsFunctionsWhenConditionsHold()
        {
            var root = new Node("root");
            // The id is chosen to match the mask "Q2*" below, and the tier of 1 comes from being a
            // direct child of root.
            var node = new Node("Q255sp");
            root.Add(node);
            node.Parameters.Add(new PScalar<double>("Length") { Value = 12 });

            var processor = new Processor<Node>("P");
            Condition<Node> byTier;
            // A "CalcCondition" element with a Tier attribute yields a property condition; the
            // null argument and the out parameter follow the generator's signature.
            Assert.True(ElementGenerator.Instance.Create(new XElement("CalcCondition", new XAttribute("Tier", "1")), null, out byTier));
            Condition<Node> byParameter;
            // The Parameter attribute joins three parts with "$$": parameter id, the parameter's
            // type name, and the value to compare (12, the value set on Length).
            var xParameter = new XElement("CalcCondition", new XAttribute("Parameter", "Length$$" + typeof(PScalar<double>) + "$$12"));
            Assert.True(ElementGenerator.Instance.Create(xParameter, null, out byParameter));
            // A string converts implicitly to a mask condition; "Q2*" matches "Q255sp" as a
            // wildcard.
            Condition<Node> byMask = "Q2*";
            byTier.Id = "tier";
            byParameter.Id = "parameter";
            byMask.Id = "mask";
            processor.Conditions.Add(byTier, byParameter, byMask);
            var calls = 0;
            processor.Functions.Add(new LocalFunction("count", null, () => ++calls > 0));

            // All three conditions hold for the node: tier 1, Length 12, and an id matching the
            // mask.
            Assert.All(processor.Conditions, c => Assert.True(c.IsTrueFor(node)));
            processor.Process(node);
            Assert.Equal(1, calls);
            // Root has tier 0, no Length parameter and an id that fails the mask, so the function
            // does not run again and calls stays at 1.
            processor.Process(root);
            Assert.Equal(1, calls);
            Assert.Equal("Property:Tier=1", byTier.ToString());

            Condition<Node> byDynamic, reloaded;
            Assert.True(ElementGenerator.Instance.Create(new XElement("CalcCondition", new XAttribute("Dynamic", "GetMax(A, B)")), null, out byDynamic));
            // Serializing the dynamic condition and creating it again must keep its expression
            // text.
            Assert.True(ElementGenerator.Instance.Create(byDynamic.SerializeToXml(), null, out reloaded));
            Assert.Equal("Dynamic:GetMax(A, B)", reloaded.ToString());

            // a condition on a parameter type of another assembly is saved and reloaded
            Condition<Node> byWidth;
            // A type outside the framework assemblies is given by its assembly-qualified name. The
            // reloaded text shows only the id and the value, "Parameter:Width=3".
            var xWidth = new XElement("CalcCondition", new XAttribute("Parameter", "Width$$" + typeof(Width).AssemblyQualifiedName + "$$3"));
            Assert.True(ElementGenerator.Instance.Create(xWidth, null, out byWidth));
            Assert.True(ElementGenerator.Instance.Create(byWidth.SerializeToXml(), null, out reloaded));
            Assert.Equal("Parameter:Width=3", reloaded.ToString());
        }

        [Fact]
        public void HyperCubeClassification()
        {
            var file = TempFile("hypercube.xml");
            // Two dimensions are declared: Technology holds Casting, which holds Sand, and
            // Geography holds Ural.
            new XElement("HyperCube",
                new XElement("Dimension", new XAttribute("Id", "Technology"),
                    new XElement("Element", new XAttribute("Id", "Casting"),
                        new XElement("Element", new XAttribute("Id", "Sand")))),
                new XElement("Dimension", new XAttribute("Id", "Geography"),
                    new XElement("Element", new XAttribute("Id", "Ural")))).Save(file);
            // HyperCube.File is static and must be set before LoadData reads it.
            HyperCube.File = new FileInfo(file);
            HyperCube.Instance.LoadData();

            var element = new PScalar<int>("E");
            // The coordinates are separated by spaces, each written as "@Dimension:Element".
            element.RegisterInHyperCube("@Technology:Sand @Geography:Ural");
            var sand = HyperCube.Instance[HyperCubeDimension.Technology, "Sand"];
            Assert.Equal(new[] { "@Technology:Sand", "@Geography:Ural" }, element.HyperCubeCoordinates.Select(c => c.ToString()));
            Assert.True(sand.Is(HyperCube.Instance[HyperCubeDimension.Technology]));
            Assert.Equal(new IElement[] { element }, sand.All());
            var casting = HyperCube.Instance[HyperCubeDimension.Technology, "Casting"];
            // The element was registered only at Sand, yet Casting.All returns it, so All gathers
            // elements registered anywhere below an element.
            Assert.Equal(new IElement[] { element }, casting.All());
            Assert.Equal(new[] { element }, casting.All<PScalar<int>>());
            // The XML declares two dimensions and three elements, five in all, which is the count
            // expected here.
            Assert.Equal(5, HyperCube.Instance.AllCoordinates().Count());
        }

        [Fact]
        public void StatisticsJournalKeepsSnapshots()
        {
            var collector = new StatisticsCollector<PScalar<double>>("Journal");
            var p = new PScalar<double>("T") { Value = 300 };
            var t0 = new DateTime(2020, 1, 1);
            collector.Record(p, t0, EventType.Start);
            // The value changes after the first record, yet the record at t0 still reads 300, so
            // each record keeps a snapshot of its own.
            p.Value = 400;
            collector.Record(p, t0.AddHours(1), EventType.ProductChanged);
            collector.Record(p, t0.AddHours(1), EventType.Stop);

            Assert.Equal(300, collector.GetRecords(t0).Single().Element.Value);
            // Both records at the latest time, t0 plus 1 h, are returned, in the order they were
            // recorded.
            Assert.Equal(new[] { EventType.ProductChanged, EventType.Stop }, collector.GetLastRecords().Select(r => r.EventType).ToArray());
            // The predicate selects the records to remove; once they are gone, only the Start
            // record at t0 is left, and it becomes the latest.
            collector.Clear(r => r.EventType != EventType.Start);
            Assert.Equal(t0, collector.GetLastRecords().Single().DateTime);
        }

        class Shell : ManagedExternalExecutable<string, string>
        {
            public Shell() : base("sh", "shell") { }
            /// <summary>
            /// The output item is read from out.txt in the working directory and trimmed of the
            /// shell's newline before the base step runs.
            /// </summary>
            protected override bool GetOutputData()
            {
                OutputDataItems = new[] { File.ReadAllText(Path.Combine(WorkingDirectory, "out.txt")).Trim() };
                return base.GetOutputData();
            }
        }

        [Fact]
        public void ManagedExternalExecutableRunsProgram()
        {
            // The test needs /bin/sh; the command writes 42 to out.txt in a fresh scratch
            // directory, which Shell then reads.
            var shell = new Shell
            {
                ExecutableFile = new FileInfo("/bin/sh"),
                WorkingDirectory = Path.GetDirectoryName(TempFile("x")),
                CommandLineArguments = "-c \"echo 42 > out.txt\""
            };
            var events = new List<string>();
            shell.ProcessStarting += () => events.Add("start");
            shell.ProcessFinished += () => events.Add("finish");
            // Input must be prepared successfully before Run. The events must arrive as start and
            // then finish.
            Assert.True(shell.PrepareInputData(null, new[] { "in" }));
            Assert.True(shell.Run());
            Assert.Equal(new[] { "42" }, shell.OutputDataItems);
            Assert.Equal(new[] { "start", "finish" }, events);
        }

        [Fact]
        public void ExcelExportAndImport()
        {
            var file = TempFile("export.xls");
            var excel = new ExcelFile();
            // The arguments are value, sheet, row, column; the header takes row 1, and a row array
            // is written from column 1 across.
            excel.WriteData("Хим.формула", 1, 1, 1);
            excel.WriteData("H2O", 1, 2, 1);
            excel.WriteData(1.5, 1, 2, 2);
            excel.WriteRow(new[] { "CO2", "2" }, 1, 3, 1);
            Assert.True(excel.Save(file));
            excel.Close();

            string error;
            var rows = ExcelHelper.ReadRows(file, 1, 0, 1, out error);
            Assert.Equal(string.Empty, error);
            // The result is 3 rows by 2 columns. The header's second cell was never written and
            // reads as "", and 1.5 reads as "1.5".
            Assert.Equal(new[,] { { "Хим.формула", "" }, { "H2O", "1.5" }, { "CO2", "2" } }, rows);
            var opened = new ExcelFile(file);
            Assert.Equal(new[] { "Хим.формула", "H2O", "CO2" }, opened.ReadCol(1, 0, 0));
            // "CO2" was written to row 3, and its position is returned as 2, counted from zero.
            Assert.Equal(2, opened.FindInCol("CO2", 1, 0, 0));

            // a sheet whose data begin below the first row is read to its last row
            var below = new ExcelFile();
            below.WriteData("H2O", 1, 2, 1);
            below.WriteData("CO2", 1, 3, 1);
            Assert.True(below.Save(file));
            below.Close();
            // Row 1 is empty, so the result starts with "" and runs on through "CO2" in row 3.
            Assert.Equal(new[,] { { "" }, { "H2O" }, { "CO2" } }, ExcelHelper.ReadRows(file, 1, 0, 0, out error));
        }
    
        // Slips: each of these failed before its mend.
        [Fact]
        public void XmlAttributesAreReadAsWritten()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture is set only for this block, and finally restores the thread's
            // previous culture whatever the assertion does.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;   // as 012 TeDy sets it
            try
            {
                var pairs = new List<KeyValuePair<KeyValuePair<string, double>, XElement>>();
                new XElement("Root", new XElement("Ch", new XAttribute("Id", "Fe"), new XAttribute("Part", "0.5"))).ExtractId2XmlPairs(pairs, "Ch");
                // The Part attribute "0.5" must become the pair's double value 0.5.
                Assert.Equal(0.5, pairs.Single().Key.Value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // The value equals the default and is read-only; after the XML round trip, both the
            // flag and the value must survive.
            var x = new PScalar<double>("X") { DefaultValue = 1, Value = 1, ValueIsReadOnly = true }.SerializeToXml();
            PScalar<double> p;
            Assert.True(ElementGenerator.Instance.Create(x, null, out p));
            Assert.True(p.ValueIsReadOnly);
            Assert.Equal(1, p.Value);
        }

        [Fact]
        public void VectorsAndDictionariesReloadTheirValues()
        {
            var dirs = new PVector<string>("Dirs");
            dirs.Add(@"C:\Program Files\TeDy", @"D:\Data");
            var copy = new PVector<string>("Dirs");
            copy.Add("old");
            // The paths contain spaces and backslashes. SetValue replaces the old "old" entry
            // entirely, so the copy ends up equal to the source.
            Assert.True(copy.SetValue(dirs.ValueString()));
            Assert.Equal(dirs.ToArray(), copy.ToArray());
            var dict = new PDictionary<int, double>("D") { MaxCount = 3 };
            // Keys 1, 2, 3, 2 map to 10, 20, 30, 25. The repeated key 2 overwrites 20 with 25,
            // leaving three pairs within MaxCount 3: "(1;10)(2;25)(3;30)".
            dict.Add(new[] { 1, 2, 3, 2 }, new[] { 10, 20, 30, 25.0 });
            Assert.Equal("(1;10)(2;25)(3;30)", dict.ValueString());
            // SetValue replaces every pair rather than merging.
            Assert.True(dict.SetValue("(1;2)"));
            Assert.Equal("(1;2)", dict.ValueString());
            var source = new PDictionary<int, double>("S");
            source.Add(5, 50);
            dict.DataSource = source;
            // Even with a DataSource holding (5;50), Clear leaves the dictionary empty.
            dict.Clear();
            Assert.Equal(0, dict.Length);
            // The two shapes, one row of three cells and three rows of one, each with an empty
            // middle cell, must keep both their shape and the empty string through ValueString and
            // SetValue.
            foreach (var cells in new[] { new[,] { { "H2O", "", "GAS" } }, new[,] { { "H2O" }, { "" }, { "GAS" } } })
            {
                var names = new PMatrix<string>("N");
                names.InitializeByCopy(cells);
                var read = new PMatrix<string>("N");
                Assert.True(read.SetValue(names.ValueString()));
                Assert.Equal(cells, read.ToArray());
            }

            var file = TempFile("empty.xml");
            new Parameter[] { new PVector<double>("V"), new PDictionary<int, double>("D") }.ParametersCollectionToXml("Parameters").Save(file);
            // An empty vector and an empty dictionary are still written and read back, in order V
            // then D.
            Assert.Equal(new[] { "V", "D" }, Load(file).Select(e => e.Id));
        }
    }
}
