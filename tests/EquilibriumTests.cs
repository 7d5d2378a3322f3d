/*
 * Runs the equilibrium module through a TeDy host and checks its results against physics rather
 * than stored numbers: hydrogen and oxygen balances, and mass-action relations built from the
 * database's Gibbs energies. CreateTeDy assembles the host: it reads the configuration, composes
 * modules from the modules directory with MEF, opens the database into DataManager.Instance and
 * registers the database's literary sources. Inputs reach the solver by different paths: the
 * host's Calculate with named pre- and postprocessors, a preprocessor used directly, a hand-built
 * page input, and a strategy called directly. DataManager.Instance is static, so each test's
 * instance puts it back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.TDModule.Equilibrium;
using Lorlevex.TDModule.Equilibrium.Source.CalcStrategy;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Math;
using Xunit;

namespace Lorlevex.TeDy.Tests
{
    /// <summary>
    /// 010 Equilibrium and 012 TeDy: TeDy as Initialize leaves it (behind the licence check), the headless calculation
    /// on the shipped database, the strategies, variants and results, the configuration.
    /// </summary>
    public class EquilibriumTests : IDisposable
    {
        // The tests open the database into DataManager.Instance; it is put back as they found it.
        readonly DataManager _dataManager = DataManager.Instance;
        /// <summary>
        /// xUnit creates one class instance per test and disposes it afterwards, so the database a
        /// test opens is detached again before the next one runs.
        /// </summary>
        public void Dispose() { DataManager.Instance = _dataManager; }

        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string[] Species = { "H2", "O2", "H2O", "OH", "H", "O" };

        /// <summary>What TeDy.Initialize runs after CreateInstance's licence check: config, MEF, database, literary sources.</summary>
        static TeDy CreateTeDy(string dbPath = null)
        {
            // The true argument lets CreateInstance reach a non-public constructor, and Config is
            // then assigned through its property by reflection. Config has to come first, because
            // the modules directory and the database path are read from it.
            var tedy = (TeDy)Activator.CreateInstance(typeof(TeDy), true);
            var config = new TeDyConfig(new FileInfo(Path.Combine(Dir, "system.cfg")));
            Assert.True(config.Initialize());
            typeof(TeDy).GetProperty("Config").SetValue(tedy, config);
            new CompositionContainer(new AggregateCatalog { Catalogs = { new DirectoryCatalog(Path.Combine(Dir, config.ModulesDirectory)) } }).ComposeParts(tedy);
            DataManager.Instance = DatabaseTests.Open(dbPath ?? Path.Combine(Dir, config.DbPath));
            // Clearing first means a second host built in the same test, as in
            // Preprocessor2_RecordWithoutG_IsNotTakenAsZero, registers the sources again without
            // duplicating them.
            LiterarySources.Instance.Clear();
            foreach (var ls in DataManager.Instance.SourceInformSource)
                LiterarySources.Instance.Register(new LiterarySource(ls.SourceId, ls.NameSource) { Comment = ls.Comment });
            return tedy;
        }

        static PDictionary<Compound, double> Mixture(params string[] formulas)
        {
            var mm = new PDictionary<Compound, double>("MolarMass");
            foreach (var f in formulas)
                mm.Add(new Compound(f) { Phase = Phases.Gas }, f == "H2" ? 2 : f == "O2" ? 1 : 0);
            return mm;
        }

        static CalcResult Calculate2(TeDy tedy, PDictionary<Compound, double> mm, params double[] temperatures)
        {
            var t = new PVector<double>("Temperature");
            t.Add(temperatures);
            // The last array is passed as output parameters beside the inputs: a temperature
            // vector and a 1 atm pressure.
            return tedy.Calculate("EquilibriumModule", "VizartEquilibriumPreprocessor2", "VizartEquilibriumPostprocessor2",
                new Parameter[] { mm, t, new PScalar<double>("Pressure") { Value = 1 } }, new Parameter[] { mm });
        }

        static double G(string formula, double t)
        {
            // Single requires exactly one GAS record at exactly this temperature from the source
            // registered with id 6.
            return DataManager.Instance.GetThermData(formula, "GAS", td => td.T == t, LiterarySources.Instance[6]).Single().G.Value;
        }

        /// <summary>Chemical potential / RT of an ideal gas at p atm, from the database's G (kJ/mol), R as 010 takes it.</summary>
        static double Mu(string formula, double t, double n, double total, double p = 1)
        {
            // Multiplying G by 1000 gives J/mol, and dividing by R T makes it dimensionless. For
            // example, n = 2 of a total of 4 at 10 atm adds ln(0.5·10) = ln 5.
            return G(formula, t) * 1000 / (8.314 * t) + System.Math.Log(n / total * p);
        }

        /// <summary>The input as 011's QuantitiesAndPhasesPage builds it: compounds "H2_GAS"… from the database, PhaseGroup = Phase.Label.</summary>
        static EquilibriumInputData PageInput(double pressure, double t)
        {
            // Each species becomes a CompoundEx with its index, the compound cast from "H2_GAS"
            // and so on, and a G table holding the single point at t. QuantityMin and QuantityMax
            // are fixed to the same moles as Mixture gives.
            var compounds = Species.Select((f, i) =>
            {
                var c = (Compound)(f + "_GAS");
                var q = f == "H2" ? 2 : f == "O2" ? 1 : 0;
                return new CompoundEx(i, c, new SortedDictionary<double, double> { { t, G(f, t) } }) { PhaseGroup = c.Phase.Label, QuantityMin = q, QuantityMax = q };
            }).ToList();
            var input = new EquilibriumInputData { CalcStrategyName = CalcStrategyName.LogMDM, CalcMethodOptions = new LogCoordCalcOptions(), ElementalCompositions = compounds.ElementalCompositions(1) };
            // One pressure and one temperature are passed to MakeSubtasks.
            input.SubTaskData.AddRange(compounds.MakeSubtasks(new List<double> { pressure }, new[] { t }, 1));
            return input;
        }

        [SQLiteFact]
        public void Initialize_FindsEquilibriumModuleAndRegistersSources()
        {
            var tedy = CreateTeDy();
            // Single requires the modules directory to yield exactly one module.
            var module = tedy.Modules.Single();
            Assert.Equal("EquilibriumModule", module.Id);
            Assert.True(module.IsCalcModule() && tedy.Config.GetModuleInfo(module.Id).IsCalcModule);
            Assert.Equal(new[] { 6, 7 }, LiterarySources.Instance.Select(s => s.Id).OrderBy(i => i));
            Assert.IsType<EquilibriumTDTask>(tedy.CreateTDModuleTask("EquilibriumModule"));
            // headless: no GUI part was found, and no default GUI is set
            Assert.Null(module.GetGui());
        }

        [SQLiteFact]
        public void Calculate_H2O2_ObeysMassActionAndElementBalance()
        {
            var tedy = CreateTeDy();
            var r = Calculate2(tedy, Mixture(Species), 2000, 2500, 3000);
            Assert.True(r.Result);
            // The single result parameter maps each temperature to its equilibrium composition.
            var byT = (PDictionary<double, PDictionary<Compound, double>>)r.Parameters.Single();
            Assert.Equal(new[] { 2000d, 2500, 3000 }, byT.Select(kvp => kvp.Key));
            // Each point is a tuple of temperature, pressure (1 atm on this path) and moles keyed
            // by formula.
            var points = byT.Select(kvp => Tuple.Create(kvp.Key, 1d, kvp.Value.ToDictionary(c => c.Key.ChemicalContent, c => c.Value))).ToList();
            // the page's input at 10 atm: pressure acts on the phase group "GAS"
            var page = Run(PageInput(10, 3000)).Single();
            // QuantitiesMap keys hold several space-separated words, for example "H2O Gas GAS",
            // and the first word is the formula.
            points.Add(Tuple.Create(3000d, 10d, page.QuantitiesMap.ToDictionary(c => c.Key.Split(' ')[0], c => c.Value)));
            foreach (var point in points)
            {
                var n = point.Item3;
                var total = n.Values.Sum();
                var mu = n.ToDictionary(c => c.Key, c => Mu(c.Key, point.Item1, c.Value, total, point.Item2));
                // The hydrogen atoms must total 4 and the oxygen atoms 2, to six decimal places,
                // from the 2 H2 + 1 O2 start.
                Assert.Equal(4, 2 * n["H2"] + 2 * n["H2O"] + n["OH"] + n["H"], 6);
                Assert.Equal(2, 2 * n["O2"] + n["H2O"] + n["OH"] + n["O"], 6);
                // H2 = 2H, O2 = 2O, H2O = 2H + O, OH = H + O
                foreach (var d in new[] { mu["H2"] - 2 * mu["H"], mu["O2"] - 2 * mu["O"], mu["H2O"] - 2 * mu["H"] - mu["O"], mu["OH"] - mu["H"] - mu["O"] })
                    Assert.True(System.Math.Abs(d) < 1e-3, point.Item1 + " K, " + point.Item2 + " atm: " + d);
            }
        }

        /// <summary>The first pair: H2 + 1/2 O2 = H2O at 3000 K, the conversion of H2 (the reaction matrix keyed in the reverse order).</summary>
        static double Conversion(TeDy tedy, PDictionary<Compound, double> mm)
        {
            var rm = new PDictionary<Compound, double[]>("ReactionMatrix");
            // One reaction column holds the coefficients of H2 + 1/2 O2 = H2O. Filling it in
            // reverse of the mixture's order means that matching by position would pair the wrong
            // coefficients.
            foreach (var c in mm.Keys.Reverse()) rm.Add(c, new[] { c.ChemicalContent == "H2O" ? 1 : c.ChemicalContent == "H2" ? -1 : c.ChemicalContent == "O2" ? -0.5 : 0 });
            var keys = new PDictionary<int, int>("ReactionKeyCompound");
            // The key compound is named by H2's index in the mixture's order, so prepending CO
            // shifts the index along with it.
            keys.Add(0, mm.Keys.ToList().FindIndex(c => c.ChemicalContent == "H2"));
            var r = tedy.Calculate("EquilibriumModule", "VizartEquilibriumPreprocessor", "VizartEquilibriumPostprocessor",
                new Parameter[] { mm, rm, new PScalar<double>("Temperature") { Value = 3000 } }, new Parameter[] { mm, keys });
            Assert.True(r.Result);
            // The second result parameter is a status string beginning with "ok", and the first
            // maps each reaction to its conversion.
            Assert.StartsWith("ok", ((PScalar<string>)r.Parameters.ElementAt(1)).Value);
            return ((PDictionary<int, double>)r.Parameters.First())[0];
        }

        [SQLiteFact]
        public void Calculate_FirstPair_ReactionConversion()
        {
            var a = Conversion(CreateTeDy(), Mixture("H2", "O2", "H2O"));
            // 2 mol H2 + 1 mol O2 converted by a: x(H2O)/(x(H2) x(O2)^1/2) = K at 1 atm
            double nH2 = 2 * (1 - a), nO2 = 1 - a, nH2O = 2 * a, total = 3 - a;
            var lnK = Mu("H2O", 3000, nH2O, total) - Mu("H2", 3000, nH2, total) - Mu("O2", 3000, nO2, total) / 2;
            Assert.True(System.Math.Abs(lnK) < 1e-3, a + ": " + lnK);
        }

        [SQLiteFact]
        public void Calculate_MissingParameter_ReportedAsFailedPreprocessing()
        {
            var tedy = CreateTeDy();
            // Temperature and Pressure are left out of the inputs, so preprocessing cannot
            // succeed.
            var r = tedy.Calculate("EquilibriumModule", "VizartEquilibriumPreprocessor2", "VizartEquilibriumPostprocessor2",
                new Parameter[] { Mixture(Species) }, new Parameter[] { Mixture(Species) });
            Assert.False(r.Result);
            // The expected label text is the module's own Russian message.
            Assert.Equal("Не удалось задать параметры препроцессора", r.ErrorInfo.Label);
        }

        static EquilibriumInputData Input(CalcStrategyName strategy, CalcMethodOptions options, double pressure = 1)
        {
            var pre = new VizartEquilibriumPreprocessor2();
            var t = new PVector<double>("Temperature");
            t.Add(2000, 3000);
            Assert.True(pre.Initialize(new Parameter[] { Mixture(Species), t, new PScalar<double>("Pressure") { Value = pressure } }));
            // The preprocessor's Transform builds the input, and the strategy and options are then
            // overwritten so the same input can drive each strategy.
            var input = pre.Transform();
            input.CalcStrategyName = strategy;
            input.CalcMethodOptions = options;
            return input;
        }

        static EquilibriumOutputData Run(EquilibriumInputData input)
        {
            var task = new EquilibriumTDTask("t");
            // SetInputData must succeed before Calculate, and OutputData is read only after that.
            Assert.True(task.SetInputData(input));
            Assert.True(task.Calculate());
            return task.OutputData;
        }

        [SQLiteFact]
        public void AlgLibAndMdm_GiveTheSameCompositionAsLogMdm()
        {
            CreateTeDy();
            // at 5 atm: G includes RT ln P of the gases in every strategy
            var log = Run(Input(CalcStrategyName.LogMDM, new LogCoordCalcOptions(), 5));
            var alg = Run(Input(CalcStrategyName.AlgLib, new AlgLibCalcOptions(), 5));
            var input = Input(CalcStrategyName.LogMDM, null, 5);
            // The MDM strategy is called directly on the single subtask at 5 atm. Its results are
            // compared per temperature, like those of the strategies run through the task.
            var mdm = MDMCalcStrategy.OptimMDM(input.SubTaskData.Single(), 5, input.ElementalCompositions.Single(), new Simplex53CalcOptions());
            foreach (var other in new[] { alg.ToList(), mdm.ToList() })
            {
                Assert.Equal(log.Select(o => o.Temperature), other.Select(o => o.Temperature));
                for (int i = 0; i < log.Count; i++)
                {
                    Assert.Equal(log[i].EnergGibbs, other[i].EnergGibbs, 2); // kJ
                    foreach (var q in log[i].QuantitiesMap)
                        Assert.True(System.Math.Abs(q.Value - other[i].QuantitiesMap[q.Key]) < 2e-3 + 2e-3 * q.Value, q.Key + " " + q.Value + " " + other[i].QuantitiesMap[q.Key]);
                }
            }
        }

        [SQLiteFact]
        public void Variant_SavedAndLoaded_ResultWrittenAndRead()
        {
            CreateTeDy();
            // A GUID-named parent directory keeps the test apart from any other run, and finally
            // deletes the parent together with v1.
            var dir = Path.Combine(Path.GetTempPath(), "tedy-" + Guid.NewGuid().ToString("N"), "v1");
            try
            {
                var task = new EquilibriumTDTask("t");
                var options = new LogCoordCalcOptions();
                // A value other than the default shows whether the options survive saving.
                options.Eyf.Value = 5e-10;
                Assert.True(task.SetInputData(Input(CalcStrategyName.LogMDM, options)));
                Assert.True(task.Save(Path.Combine(dir, "v1.xml"), "v1", "H2 + O2", true));
                var loaded = new EquilibriumTDTask("t2");
                Assert.True(loaded.Load(task.Variantes.Single()));
                Assert.Equal(5e-10, ((LogCoordCalcOptions)loaded.InputData.CalcMethodOptions).Eyf.Value);
                Assert.True(XNode.DeepEquals(task.InputData.SerializeToXml(), loaded.InputData.SerializeToXml()));
                // A subtask with a temperature and no pressures must serialize PressureRange as an
                // empty string.
                Assert.Equal("", new EquilibriumSubTaskData(new[] { 300.0 }).SerializeToXml().Attribute("PressureRange").Value);
                Assert.Equal(task.InputData.ElementalCompositions, loaded.InputData.ElementalCompositions);
                Assert.True(loaded.Calculate());
                // The variant is read back from disk, not taken from the task in memory, and its
                // single result is loaded into the original task.
                var variant = VariantTDTask.Read(new FileInfo(Path.Combine(dir, "v1.xml")));
                Assert.True(task.Load(variant.Results.Single()));
                Assert.Equal(loaded.OutputData.Count, task.OutputData.Count);
                for (int i = 0; i < loaded.OutputData.Count; i++)
                {
                    Assert.Equal(loaded.OutputData[i].QuantitiesMap["H2O Gas GAS"], task.OutputData[i].QuantitiesMap["H2O Gas GAS"], 12);
                    // Exit code and iteration count are joined into one string so that both are
                    // compared in a single assertion.
                    Assert.Equal(loaded.OutputData[i].ExitCode + " " + loaded.OutputData[i].IterCount, task.OutputData[i].ExitCode + " " + task.OutputData[i].IterCount);
                }
            }
            finally { Directory.Delete(Path.GetDirectoryName(dir), true); }
        }

        [Fact]
        public void Config_ReadChangedSavedAndReadAgain()
        {
            // GetTempFileName creates an empty file, which xml.Save then overwrites.
            var file = Path.GetTempFileName();
            try
            {
                // a configuration without DefaultProjectsDirectory is saved without it too
                var xml = XElement.Load(Path.Combine(Dir, "system.cfg"));
                xml.Element("DefaultProjectsDirectory").Remove();
                xml.Save(file);
                var config = new TeDyConfig(new FileInfo(file));
                Assert.True(config.Initialize());
                Assert.Equal("ThermoProperties.db", config.DbPath);
                config.Language = "en-US";
                config.GetModuleInfo("DataBaseModule").IsEnabled = false;
                config.Save();
                var again = new TeDyConfig(new FileInfo(file));
                Assert.True(again.Initialize());
                Assert.Equal("en-US", again.Language);
                Assert.Equal(config.ModulesDirectory, again.ModulesDirectory);
                Assert.Null(again.DefaultProjectsDirectory);
                // EquilibriumModule is a calc module and enabled. DataBaseModule is not a calc
                // module, and it now reads as disabled after the change was saved.
                Assert.Equal(new[] { "EquilibriumModule True True", "DataBaseModule False False" },
                    again.ModuleInfos.Select(m => m.TDModuleId + " " + m.IsCalcModule + " " + m.IsEnabled));
            }
            finally { File.Delete(file); }
        }

        #region Slips mended (each test failed before its mend)

        [SQLiteFact]
        public void FirstPair_CompoundExcludedFromTheCalculation_ConversionOfTheKeyCompoundUnchanged()
        {
            var tedy = CreateTeDy();
            // CO has no carbon to form from: the solver leaves it out, lists it last and keeps the one given reaction
            Assert.Equal(Conversion(tedy, Mixture(Species)), Conversion(tedy, Mixture(new[] { "CO" }.Concat(Species).ToArray())), 6);
        }

        [SQLiteFact]
        public void Preprocessor2_RecordWithoutG_IsNotTakenAsZero()
        {
            // The database is copied to a temporary file so the shipped one is left untouched.
            var db = Path.GetTempFileName();
            try
            {
                File.Copy(Path.Combine(Dir, "ThermoProperties.db"), db, true);
                using (var c = new System.Data.SQLite.SQLiteConnection("Data Source=" + db))
                {
                    c.Open();
                    var cmd = new System.Data.SQLite.SQLiteCommand("UPDATE ThermData SET G = NULL WHERE T = @t AND SubstanceId = (SELECT SubstanceId FROM Substances WHERE Formula = @f)", c);
                    cmd.Parameters.AddWithValue("@t", 2500);
                    cmd.Parameters.AddWithValue("@f", "H2O");
                    // The update must touch exactly two rows.
                    Assert.Equal(2, cmd.ExecuteNonQuery());
                }
                // The delegate calculates at 2500 K alone and returns the moles of H2O, so it can
                // run against either database.
                Func<TeDy, double> water = tedy => ((PDictionary<double, PDictionary<Compound, double>>)Calculate2(tedy, Mixture(Species), 2500).Parameters.Single())
                    .Single().Value.Single(kvp => kvp.Key.ChemicalContent == "H2O").Value;
                // G(2500 K) is then interpolated between 2400 and 2600 K
                Assert.Equal(water(CreateTeDy()), water(CreateTeDy(db)), 2);
            }
            finally { File.Delete(db); }
        }

        [SQLiteFact]
        public void Calculate_UnknownModule_FalseResult()
        {
            // The host must return the shared FalseResult instance itself, not merely a result
            // that is false.
            Assert.Same(CalcResult.FalseResult, CreateTeDy().Calculate("NoSuchModule", "VizartEquilibriumPreprocessor2", "VizartEquilibriumPostprocessor2", new Parameter[0]));
        }

        #endregion
    }
}
