/*
 * Unit tests that pin down how the chemistry library parses formulas, computes masses and mole
 * conversions, classifies elements, looks up isotopes, reads .nuc files, detects phases and
 * evolves radioactive compositions. Each test builds its own compounds and products, so the only
 * shared state is the database switch set in the constructor. The expected numbers follow from
 * element masses such as H 1.008 and O 15.999, which several assertions use.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Xunit;

namespace Lorlevex.TeDy.Tests
{
    public class ChemistryTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this switch is set again before every
        /// test method runs.
        /// </summary>
        public ChemistryTests()
        {
            // как в программе (002): без базы данных веществ
            Compound.UseCompoundsDb = false;
        }

        [Fact]
        public void FormulaGivesElementalCompositionAndMolarMass()
        {
            var acid = new Compound("H2SO4");
            Assert.Equal(2, acid.Count(ChId.H));
            Assert.Equal(4, acid.Count(ChId.O));
            Assert.Equal(7, acid.Count());
            // 98.072 = 2·1.008 + 4·15.999 + 32.06, so oxygen's mass fraction is 63.996 / 98.072.
            Assert.Equal(98.072, acid.AeMass, 3);
            Assert.Equal(4 * 15.999 / 98.072, acid.GetPart(ChId.O), 6);

            Compound lime;
            Assert.True(Compound.Parse("Ca(OH)2", out lime));
            // The composition keeps the order in which the elements first appear in the formula,
            // and the bracket group multiplies its hydrogen count by 2.
            Assert.Equal(new[] { ChId.Ca, ChId.O, ChId.H }, lime.BasicElementalComposition.ToArray());
            Assert.Equal(2, lime.Count(ChId.H));

            Compound fuel;
            Assert.True(Compound.Parse("U{235:0.9;238:0.1}O2", out fuel));
            Assert.Equal("U{235:0.9;238:0.1}O2", fuel.GetChemicalContent());
            // Braced isotope fractions act as mass fractions: the uranium mass is their harmonic
            // mean, 1 / (0.9/M235 + 0.1/M238), plus 2·15.999 for the oxygen.
            Assert.Equal(1 / (0.9 / Iso.Get(ChId.U, 235).AeMass + 0.1 / Iso.Get(ChId.U, 238).AeMass) + 2 * 15.999, fuel.AeMass, 6);
            Assert.Equal(0.9, fuel[Iso.Get(ChId.U, 235)]);

            // The implicit string conversion parses the formula, and D takes the mass of
            // hydrogen-2.
            Compound heavyWater = "D2O";
            Assert.Equal(2 * 2.01410177812 + 15.999, heavyWater.AeMass, 6);

            Assert.True(Compound.IsFormulaValid("Fe2(SO4)3"));
            Assert.False(Compound.IsFormulaValid("H2Xy4"));
            Assert.False(Compound.IsFormulaValid("Ca(OH2"));
            // The formula is rejected because it names an isotope that does not exist.
            Assert.False(Compound.IsFormulaValid("U{999:1}O2"));
        }

        [Fact]
        public void ConvertsMassMolesAndGasVolume()
        {
            var water = new Compound("H2O");
            // 18.015 = 2·1.008 + 15.999, so 2·18.015 g is 2 mol and 2 mol is 36.03 g.
            Assert.Equal(18.015, water.MolarMass(), 3);
            Assert.Equal(2, water.MolesInGrammes(2 * 18.015), 6);
            Assert.Equal(36.03, water.MassOfMoles(2), 6);
            // 18.015 g is exactly one mole, so dividing its molecule count by the per-mole count
            // gives 1.
            Assert.Equal(1, water.MoleculesInGrammes(18.015) / 6.022141292727273e23, 9);
            Assert.Equal(3, ChHelper.MolesFromMoleculeCount(ChHelper.MoleculesInMole(3)), 9);
            // Two moles of ideal gas give twice 22.41399639, and 31.998 g of O2 (2·15.999) is one
            // mole, so it gives that volume once.
            Assert.Equal(44.82799278, ChHelper.GetIdealGasVolume(2), 6);
            Assert.Equal(22.41399639, new Compound("O2").GetVolumeOfGrammes(31.998), 6);
        }

        [Fact]
        public void ClassifiesElementsByPeriodicPosition()
        {
            var all = Ch.All.ToList();
            Assert.Equal(118, all.Count);
            // The filter returns elements in atomic-number order.
            Assert.Equal(new[] { "F", "Cl", "Br", "I", "At", "Ts" }, all.Filter(ChFamily.Halogens).Select(ch => ch.Id));
            Assert.Equal(new[] { "U", "Pu" }, all.FilterActinides(ActinideType.Major).Select(ch => ch.Id));
            Assert.Equal(15, all.FilterActinides().Count());
            Assert.True(ChId.Am.IsActinide(ActinideType.Minor));
            Assert.False(ChId.Fe.IsActinide());
            Assert.Equal(ChFamily.NonMetals, Ch.H.Categories.Family);
            // The Russian text reads "Transition metals".
            Assert.Equal("Переходные металлы", new ChCategories(4, 8, 4, 8).ToString());
        }

        [Fact]
        public void LooksUpIsotopesAndLoadsNucFile()
        {
            Assert.Contains(ChId.U.Isotopes(), iso => iso.Id == "U235");
            Assert.Equal("Am242m1", DecayIsotopeHelper.GetStandardString(ChId.Am, 242, 1));
            Iso iso;
            Assert.True(Iso.Parse("Am242m1", out iso));
            Assert.Same(Iso.Get(ChId.Am, 242, 1), iso);
            Assert.Equal(1, iso.Level);
            Assert.False(Iso.Parse("U999", out iso));

            var path = Path.GetTempFileName();
            // Fields may be separated by spaces or a tab. The line with an unknown symbol is
            // skipped, and loading still reports success with the two valid entries.
            File.WriteAllText(path, "U235  0.9\nU238\t0.1\nXx1 5\n");
            var map = new List<KeyValuePair<Iso, double>>();
            string error;
            Assert.True(map.LoadIsoPartsMapFromNucFile(path, out error));
            File.Delete(path);
            Assert.Equal(new[] { "U235", "U238" }, map.Select(kvp => kvp.Key.Id));
            Assert.Equal(0.1, map[1].Value);
        }

        [Fact]
        public void DetectsPhaseAndDisperseSystemOfProduct()
        {
            // A phase can be given as a suffix in angle brackets, and both the full name and "sol"
            // are accepted.
            var water = new Compound("H2O<Liquid>");
            var sand = new Compound("SiO2<sol>");
            Assert.Same(Phases.Liquid, water.Phase);
            Assert.Equal(AggregateState.Solid, sand.AggregateState);
            var pulp = new ProductType("pulp");
            pulp.Add(water, 0.7);
            pulp.Add(sand, 0.3);
            // Liquid water at 0.7 with solid sand at 0.3 is detected as a suspension with liquid
            // as the main phase.
            Assert.Equal(DisperseSystemType.Suspension, DisperseSystemTypes.Default.Detect(pulp));
            Assert.Same(Phases.Liquid, PhaseDetectors.Base.Detect(pulp));
            // An empty discrete product, which has no components, is detected as solid.
            Assert.Same(Phases.Solid, PhaseDetectors.Base.Detect(new ProductType(ProductForm.Discrete)));

            // компонент без фазы не отменяет подсчёт следующих; доли компонентов с одним Id не складываются дважды
            var salty = new ProductType("salty");
            salty.Add(new Compound("NaCl"), 0.1);
            salty.Add(new Compound("H2O") { Phase = Phases.Liquid }, 0.6);
            salty.Add(sand, 0.3);
            Assert.Equal(DisperseSystemType.Suspension, DisperseSystemTypes.Default.Detect(salty));
            Assert.Same(Phases.Liquid, PhaseDetectors.Base.Detect(salty));
            var icy = new ProductType("icy");
            icy.Add(new Compound("H2O") { Phase = Phases.Liquid }, 0.6);
            icy.Add(new Compound("H2O") { Phase = Phases.Solid }, 0.1);
            icy.Add(sand, 0.3);
            Assert.Same(Phases.Liquid, PhaseDetectors.Base.Detect(icy));

            // This PhaseInfo lists its phases liquid first, then solid. It reports no disperse
            // type for the same product that the detector above calls a suspension.
            var info = new PhaseInfo(pulp);
            Assert.Equal(AggregateState.Liquid, info.MainAggregateState);
            Assert.Equal(new[] { Phases.Liquid, Phases.Solid }, info);
            Assert.Equal(DisperseSystemType.None, info.DisperseSystemType);
            // A liquid component given with the gas state is classed as an aerosol.
            Assert.Equal(DisperseSystemType.Aerosol, new PhaseInfo(new IComponent[] { water }, AggregateState.Gas).DisperseSystemType);

            // фаза суффиксом из базы данных сохраняет свой идентификатор
            Compound steam = "H2O_GAS";
            Assert.Equal("H2O", steam.ChemicalContent);
            Assert.Equal("GAS", steam.Phase.Id);
            Assert.Equal(AggregateState.Gas, steam.AggregateState);
        }

        [Fact]
        public void MendedSlips()
        {
            // изотопный состав углерода не попадает в символ хлора
            Compound tetrachloride;
            Assert.True(Compound.Parse("C{13:1}Cl4", out tetrachloride));
            Assert.Equal("C{13:1}Cl4", tetrachloride.GetChemicalContent());
            // D и T: поиск символа продолжается после вставки (раньше зацикливался)
            Assert.Equal("D2O", new Compound("D2O").GetChemicalContent());
            // элемент из одной буквы один в формуле не теряет изотопный состав
            Compound uranium;
            Assert.True(Compound.Parse(new Compound("U{235:0.9;238:0.1}").GetChemicalContent(), out uranium));
            Assert.Equal(1 / (0.9 / Iso.Get(ChId.U, 235).AeMass + 0.1 / Iso.Get(ChId.U, 238).AeMass), uranium.AeMass, 6);
            Assert.Equal("H{2:1}", ((Compound)Ch.D).GetChemicalContent());

            // вхождения элемента с изотопным составом и без него - один элемент: C-13 и природный C, D и H
            var acid = new Compound("C{13:1}H3COOH");
            // Labelled C-13 counts as mass 13 and the second, plain C as 12.011: 13 + 12.011 +
            // 4.032 + 31.998.
            Assert.Equal(13 + 12.011 + 4 * 1.008 + 2 * 15.999, acid.AeMass, 6);
            Assert.Equal(13 / acid.AeMass, acid.GetPart(Iso.Get(ChId.C, 13)), 6);
            foreach (var formula in new[] { "HDO", "DHO", "CDH3" })
            {
                Compound labelled = formula;
                // HDO = 1.008 + 2.0141 + 15.999 ≈ 19.021, and CDH3 = 12.011 + 2.0141 + 3·1.008 ≈
                // 17.049.
                Assert.Equal(formula == "CDH3" ? 17.049 : 19.021, labelled.AeMass, 3);
                Assert.Equal(1, labelled.PartSum(), 9);
                Assert.Equal(2.01410177812 / labelled.AeMass, labelled.GetPart(Iso.Get(ChId.H, 2)), 6);
            }

            // у лантаноидов и актиноидов есть название семейства
            Assert.Contains("Лантаноиды", Ch.GetStandard(ChId.Ce).Categories.ToString());
            Assert.Contains("Актиноиды", Ch.GetStandard(ChId.U).Categories.ToString());

            // твёрдое в жидкости - суспензия, как и у BasicDisperseSystemTypeDetector
            var sand = new Compound("SiO2<Solid>");
            Assert.Equal(DisperseSystemType.Suspension, new PhaseInfo(new IComponent[] { sand }, AggregateState.Liquid).DisperseSystemType);

            // файл .nuc читается одинаково при любой культуре
            var culture = Thread.CurrentThread.CurrentCulture;
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "Pu239 0.5\n");
            var map = new List<KeyValuePair<Iso, double>>();
            string error;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
                Assert.True(map.LoadIsoPartsMapFromNucFile(path, out error), error);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
            Assert.Equal(0.5, map.Single().Value);
        }

        [Fact]
        public void ActivityAndEvolutionOnDecayLibrary()
        {
            // 1 г Cs-137 (T½ 30,08 лет) и Co-60 (T½ 5,27 года)
            var cs137 = Iso.Get(ChId.Cs, 137);
            Assert.Equal(86.8, cs137.ActivityOfGrammes(1), 1);
            Assert.Equal(3.21e12, cs137.Lambda * cs137.MoleculesInGrammes(1), 0.01e12);
            Assert.Equal(1131, Iso.Get(ChId.Co, 60).ActivityOfGrammes(1), 1.0);

            // за период полураспада в CsCl остаётся половина Cs-137, остальное - Ba-137
            var salt = new Compound("Cs{137:1}Cl");
            var part = salt.GetPart(cs137);
            // The time is in the same years as the half-life, 30.08, so exactly half of the Cs-137
            // part decays into Ba-137 while the parts still sum to 1.
            var evolved = (Composition)salt.Evolve(30.08);
            Assert.Equal(part / 2, evolved.GetPart(cs137), 4);
            Assert.Equal(part / 2, evolved.GetPart(Iso.Get(ChId.Ba, 137)), 4);
            Assert.Equal(1, evolved.PartSum(), 9);
        }
    }
}
