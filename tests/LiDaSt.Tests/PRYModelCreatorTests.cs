/*
 * Drives PRYModelCreatorVM over one seeded CowSense herd and checks its animal counts, page
 * validation, reproduction histograms, mortality tables and the saved PRY row. SeedHerd builds a
 * herd whose ages and day counts the asserts trace, and Wizard repeats the opening steps:
 * construct, LoadData(false), then choose the herd. The tests read properties right after each
 * change, so they rely on the view model recomputing figures when SelectedHerdID, SelectedMothers,
 * ClassWidth or ClassMean change. After edits to UpperYear they call RecalcMortalityBounds first.
 */
using System;
using System.Linq;
using LiDaSt.Data;
using Xunit;
using Page = LiDaSt.PRYModelCreatorVM.Page;

namespace LiDaSt.Tests
{
    public class PRYModelCreatorTests
    {
        /// <summary>
        /// Entries 2 and 3 of the default time units; the asserts divide day counts by their Days.
        /// </summary>
        static readonly TimeUnit Month = TimeUnit.DefaultTimeUnits[2], Year = TimeUnit.DefaultTimeUnits[3];

        /// <summary>
        /// A herd with, in whole years at disposal (or today): cows A (9, culled), B (5, died) and
        /// C (3); calves of A: A1 (female, present since 2012), A2 (male, 0, died), A3 (female, 1,
        /// culled; twin of A2), A4 (male, 2, sold); calf of B: B1 (female, present since 2013);
        /// bulls X (7, died) and Y (4). First parturitions 790 and 731 days, intervals 375 and
        /// 386 days, litter sizes 1, 2, 1, 1.
        /// </summary>
        static string SeedHerd()
        {
            string herd = Db.NewHerd();
            // C and Y are dated from today, 10 days past a whole-year birthday, so on any run day
            // they are 3 and 4 in whole years.
            DateTime today = DateTime.Today;
            int a = Db.Cow(herd, "A", new DateTime(2010, 1, 1), new DateTime(2019, 6, 1), 33);
            int b = Db.Cow(herd, "B", new DateTime(2011, 6, 1), new DateTime(2016, 6, 1), 37);
            Db.Cow(herd, "C", today.AddYears(-3).AddDays(-10));
            Db.Calf(herd, a, "A1", "H", new DateTime(2012, 3, 1));
            // A2 and A3 share a birth date, so they form one litter of 2.
            Db.Calf(herd, a, "A2", "B", new DateTime(2013, 3, 11), new DateTime(2013, 9, 1), 4);
            Db.Calf(herd, a, "A3", "H", new DateTime(2013, 3, 11), new DateTime(2014, 5, 1), 36);
            Db.Calf(herd, a, "A4", "S", new DateTime(2014, 4, 1), new DateTime(2016, 10, 1), 30);
            Db.Calf(herd, b, "B1", "H", new DateTime(2013, 6, 1));
            Db.Bull(herd, "X", new DateTime(2008, 1, 1), new DateTime(2015, 1, 1), 37);
            Db.Bull(herd, "Y", today.AddYears(-4).AddDays(-10));
            return herd;
        }

        /// <summary>
        /// The wizard as the window opens it, with the herd chosen on the first page.
        /// </summary>
        static PRYModelCreatorVM Wizard(string herd)
        {
            var vm = new PRYModelCreatorVM(DataSource.CowSense);
            vm.LoadData(false);
            vm.SelectedHerdID = herd;
            return vm;
        }

        [Fact]
        public void SelectData_CountsTheChosenAnimals()
        {
            using (var vm = Wizard(SeedHerd()))
            {
                // Females A, B and C; males X and Y; offspring A1 to A4 and B1. Disposed animals
                // are counted too.
                Assert.Equal((3, 2, 5), (vm.CountFemales, vm.CountMales, vm.CountOffspring));
                vm.IsSelectSubHerd = true;
                vm.SelectedMothers = vm.FemaleAnimals.Where(f => f.AnimalName == "A").ToList();
                // Choosing mother A leaves her and her four calves, while both bulls stay.
                Assert.Equal((1, 2, 4), (vm.CountFemales, vm.CountMales, vm.CountOffspring));
            }
        }

        [Fact]
        public void ValidateModel_SendsTheUserBackToTheIncompletePage()
        {
            string herd = SeedHerd();
            // Built without Wizard so that the herd can be left unset.
            using (var vm = new PRYModelCreatorVM(DataSource.CowSense))
            {
                vm.LoadData(false);
                vm.SelectedHerdID = null;
                // The asserts read ValidateModel(target) as checking the pages before target and
                // returning the first incomplete one, or Undefined; nothing comes before
                // SelectData, so a missing herd does not stop it.
                Assert.Equal(Page.Undefined, vm.ValidateModel(Page.SelectData));
                Assert.Equal(Page.SelectData, vm.ValidateModel(Page.Model));
                // PageStatus holds one message per page, with index 0 for SelectData; it is
                // non-null while that page is incomplete.
                Assert.NotNull(vm.PageStatus[0]);

                vm.SelectedHerdID = herd;
                Assert.Equal(Page.Undefined, vm.ValidateModel(Page.Model));
                Assert.Null(vm.PageStatus[0]);
                Assert.Equal(Page.Model, vm.ValidateModel(Page.Reproduction));
                // The Model page is checked for a name first and for a life span after, and each
                // failure leaves its own message in PageStatus[1].
                Assert.Contains("model name", vm.PageStatus[1]);
                vm.ModelName = "M";
                Assert.Equal(Page.Model, vm.ValidateModel(Page.Mortality));
                Assert.Contains("life span", vm.PageStatus[1]);
            }
        }

        [Fact]
        public void Reproduction_MeansAndClassCounts()
        {
            using (var vm = Wizard(SeedHerd()))
            {
                vm.SelectedTimeUnit = Month;
                vm.ModelName = "M";
                vm.LifeSpan = 120;
                Assert.Equal(Page.Undefined, vm.ValidateModel(Page.Reproduction));

                // 790 and 731 days are 25.96 and 24.02 months: classes 24, 25, 26, ... wide 1.
                var first = vm.FirstParturition;
                Assert.Equal((790 + 731) / 2.0 / Month.Days, first.Mean, 6);
                // 24 is the first class for a smallest value of 24.02, and the default width is 1.
                Assert.Equal((24, 1), (first.ClassMean, first.ClassWidth));
                // A value falls in the class it rounds to: 24.02 in 24 and 25.96 in 26, with 25
                // empty; there are eleven classes.
                Assert.Equal(new[] { 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 }, first.Counts);
                first.ClassWidth = 2;
                // Width 2 gives classes 24, 26 and so on: one value in each of the first two.
                Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, first.Counts);
                first.ClassMean = 30;
                // With the first class at 30, both values lie below it and land in class 0.
                Assert.Equal(2, first.Counts[0]);
                first.ClassMean = 0;
                // Classes 0, 2, ..., 20 all lie below both values, so both land in the last class.
                Assert.Equal(2, first.Counts[10]);

                // 375 and 386 days are 12.32 and 12.68 months.
                var interval = vm.InterLitterInterval;
                Assert.Equal((375 + 386) / 2.0 / Month.Days, interval.Mean, 6);
                Assert.Equal((12, 1), (interval.ClassMean, interval.ClassWidth));
                // 12.32 rounds to class 12 and 12.68 to class 13.
                Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, interval.Counts);

                var litter = vm.LitterSize;
                Assert.Equal(1.25, litter.Mean, 6);
                Assert.Equal((1, 1), (litter.ClassMean, litter.ClassWidth));
                // Litters 1, 2, 1, 1 give a mean of 5 / 4 = 1.25: three litters of size 1 and one
                // of size 2.
                Assert.Equal(new[] { 3, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, litter.Counts);
            }
        }

        [Fact]
        public void Mortality_TablesEditingAndSave()
        {
            string name = "Model " + Db.NewHerd();
            using (var vm = Wizard(SeedHerd()))
            {
                vm.SelectedTimeUnit = Year;
                vm.ModelName = name;
                vm.Author = "Tester";
                vm.Species = "Cattle";
                vm.WeightUnit = "kg";
                vm.LifeSpan = 12;
                Assert.Equal(Page.Undefined, vm.ValidateModel(Page.Reproduction));
                Assert.Equal(Page.Undefined, vm.ValidateModel(Page.Mortality));

                // Males: ages 0 (died), 2 (sold), 7 (died), 4 (present).
                Assert.Equal(new[] { 0, 1, 3, 4, 5, 6, 7, 8, 10, 11, 12 }, vm.UpperYear[0]);
                // Each lower bound is the previous upper bound plus 1, starting from 0; for
                // example, 3 + 1 gives 4.
                Assert.Equal(new[] { 0, 1, 2, 4, 5, 6, 7, 8, 9, 11, 12 }, vm.LowerYear[0]);
                // An animal counts in every class whose lower bound its final age reaches: all 4
                // at 0, 3 from 1 to 2, 2 (ages 7 and 4) at 4, then X alone from 5 to 7.
                Assert.Equal(new[] { 4, 3, 3, 2, 1, 1, 1, 0, 0, 0, 0 }, vm.PopulationCount[0]);
                // Deaths are A2 at 0 and X at 7 (class 6); A4 was sold and Y is present, so
                // neither counts.
                Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 }, vm.Deaths[0]);
                // Deaths over population in percent: 1/4 = 25 and 1/1 = 100.
                Assert.Equal(new double[] { 25, 0, 0, 0, 0, 0, 100, 0, 0, 0, 0 }, vm.Mortality[0]);
                // Females: ages 9 (culled), 5 (died), 3, 14+, 1 (culled), 13+.
                Assert.Equal(new[] { 6, 6, 5, 4, 4, 3, 3, 3, 3, 2, 2 }, vm.PopulationCount[1]);
                // Only B's death at 5 falls in class 4; the culls of A and A3 do not count as
                // deaths.
                Assert.Equal(new[] { 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 }, vm.Deaths[1]);
                // Culling starts with the mean age at first parturition (2.08 years).
                Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, vm.UpperYear[2]);
                // Class 0, up to age 2, holds all six females; from class 1 on, the count is 5 at
                // age 3 and falls to 2 from age 10.
                Assert.Equal(new[] { 6, 5, 4, 4, 3, 3, 3, 3, 2, 2, 2 }, vm.PopulationCount[2]);
                // Culls: A3 at 1 falls in class 0, and A at 9 in class 7, whose upper bound is 9.
                Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0 }, vm.Deaths[2]);
                Assert.Equal(100.0 / 6, vm.Mortality[2][0], 6);

                // Class 5 of the males now reaches age 7: the next class starts at 8.
                vm.UpperYear[0][5] = 7;
                // After the edit, the asserts below expect lower bounds, deaths and rates to be
                // recomputed from UpperYear.
                vm.RecalcMortalityBounds();
                Assert.Equal(8, vm.LowerYear[0][6]);
                // Class 5 now spans 6 to 7, so X's death at 7 moves into it: 1 of 1 is 100
                // percent.
                Assert.Equal((1, 100.0), (vm.Deaths[0][5], vm.Mortality[0][5]));
                Assert.Equal(0, vm.Deaths[0][6]);

                // Its upper bound 7 no longer rises above class 5's.
                Assert.Equal(Page.Mortality, vm.ValidateModel(Page.Save));
                Assert.NotNull(vm.PageStatus[3]);
                // Classes 6 and 7 rise to 8 and 9, so the bounds increase strictly again, and
                // class 8 keeps 10.
                vm.UpperYear[0][6] = 8;
                vm.UpperYear[0][7] = 9;
                vm.RecalcMortalityBounds();
                Assert.Equal(Page.Undefined, vm.ValidateModel(Page.Save));
                Assert.True(vm.Save());
            }

            using (var ctx = new LiDaStContext())
            {
                // ToList runs the query before Single, which also requires the model name to have
                // been saved just once.
                var pry = ctx.PRY.Where(p => p.ModelName == name).ToList().Single();
                Assert.Equal(("Tester", "Cattle", "kg", "Year", 12), (pry.Author, pry.Species, pry.WeightUnit, pry.TimeUnit, pry.LifeSpan.Value));
                Assert.NotNull(pry.CreateTime);
                // (790 + 731) / 2 / 365.25 is about 2.082 years, compared to 3 decimals.
                Assert.Equal((790 + 731) / 2.0 / Year.Days, (double)pry.FirstPartAge.Value, 3);
                Assert.Equal(1.25m, pry.LitterSize);
                // In years, both first parturitions (2.16 and 2.00) fall in class 2, so its count
                // is 2.
                Assert.Equal((2, 1, 2), (pry.Age1stPartClass_1.Value, pry.Age1stPartClass_Width.Value, pry.Age1stPartCl_Count_1.Value));
                // Both intervals, 1.03 and 1.06 years, fall in class 1.
                Assert.Equal((1, 2, 1), (pry.PartIntervClass_1.Value, pry.PartIntervC_Count_1.Value, pry.LitSizClass_Width.Value));
                Assert.Equal((3, 1), (pry.LitSiz_Count_1.Value, pry.LitSiz_Count_2.Value));
                // The numbered fields are 1-based: MaleMortClass_1 is class 0 (25), UpBoClass_6 is
                // the edited class 5 (7, at 100), and UpBoClass_7 is class 6's bound 8, with rate
                // 0.
                Assert.Equal((25, 7, 100, 8, 0), (pry.MaleMortClass_1.Value, pry.MaleMortUpBoClass_6.Value, pry.MaleMortClass_6.Value,
                                                  pry.MaleMortUpBoClass_7.Value, pry.MaleMortClass_7.Value));
                // FemMortClass_5 is class 4: 1 death among 4 is 25.
                Assert.Equal((25, 12), (pry.FemMortClass_5.Value, pry.FemMortUpBoClass_11.Value));
                // Cull rates are stored rounded: 100/6 becomes 17, and class 7's 1 of 3 becomes
                // 33; UpBoClass_2 is class 1's bound 3.
                Assert.Equal((3, 12, 17, 33), (pry.SelCullGr_UpBoClass_2.Value, pry.SelCullGr_UpBoClass_11.Value,
                                               pry.SelCullGr_Rate_1.Value, pry.SelCullGr_Rate_8.Value));
            }
        }
    }
}
