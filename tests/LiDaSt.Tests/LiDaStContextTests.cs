/*
 * Checks the LiDaStContext queries for the CowSense and PHS sources against herds that each test
 * seeds itself. Each test opens a fresh context, so the assertions look only at the rows of its
 * own herds. ApeCounts combines GetAnimals with DisposalDateFilter to count males and females on a
 * given day. SeedParturitions gives two tests the same dams and litters, and their day counts are
 * traced in the asserts. The last test sets Db.ConnectionName to an unknown name and resets it in
 * a finally block before it opens another context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiDaSt.Data;
using Xunit;

namespace LiDaSt.Tests
{
    public class LiDaStContextTests
    {
        /// <summary>
        /// Birth date shared by every animal of the herd-listing test.
        /// </summary>
        static readonly DateTime D = new DateTime(2015, 3, 1);
        /// <summary>
        /// Entry 3 of the default time units; GetCowSelectInfo_FiguresPerDam divides day counts by
        /// 365.25 to match it.
        /// </summary>
        static readonly TimeUnit Year = TimeUnit.DefaultTimeUnits[3];

        [Fact]
        public void GetHerdIDs_ListsEachHerdOnce()
        {
            // h1 goes to two Cow calls and h2 to two Dam calls, so a query returning one row per
            // animal would list a herd twice.
            string h1 = Db.NewHerd(), h2 = Db.NewHerd();
            Db.Cow(h1, "C1", D); Db.Cow(h1, "C2", D); Db.Cow(h2, "C3", D);
            Db.Dam(h1, "D1", D); Db.Dam(h2, "D2", D); Db.Dam(h2, "D3", D);
            using (var ctx = new LiDaStContext())
            {
                foreach (var ds in new[] { DataSource.CowSense, DataSource.PHS })
                {
                    List<string> herds = ctx.GetHerdIDs(ds);
                    // Exactly one rather than at least one, so a duplicated herd ID fails here for
                    // either source.
                    Assert.Equal(1, herds.Count(h => h == h1));
                    Assert.Equal(1, herds.Count(h => h == h2));
                }
            }
        }

        /// <summary>
        /// Males and females as the APE window counts them on the day of simulation: fathers and
        /// mothers still present, then the children still present by sex.
        /// </summary>
        static (int males, int females) ApeCounts(LiDaStContext ctx, DataSource ds, AnimalGroupFilter filter, DateTime dos)
        {
            // Without DisposalDateFilter(dos), disposed fathers count too, as the unfiltered
            // father count of 2 in the CowSense test shows.
            int males = ctx.GetAnimals(ds, AnimalClass.Father, filter).DisposalDateFilter(dos).Count();
            int females = ctx.GetAnimals(ds, AnimalClass.Mother, filter).DisposalDateFilter(dos).Count();
            // Children are split by IsMale, so fathers and male children both add to males, and
            // mothers and female children to females.
            foreach (var child in ctx.GetAnimals(ds, AnimalClass.Child, filter).DisposalDateFilter(dos))
                if (child.IsMale) ++males; else ++females;
            return (males, females);
        }

        [Fact]
        public void GetAnimals_CowSense_HerdSubHerdAndDisposalFilters()
        {
            string herd = Db.NewHerd(), other = Db.NewHerd();
            Db.Bull(herd, "B1", new DateTime(2010, 1, 1));
            // B2 has a disposal date in 2015, so at dos in 2020 only B1 counts as a present
            // father.
            Db.Bull(herd, "B2", new DateTime(2010, 1, 1), new DateTime(2015, 1, 1), 60);
            int a = Db.Cow(herd, "A", new DateTime(2010, 1, 1));
            // Cow B is disposed in 2018 and drops out of the present mothers; her calf B1
            // (disposed 2016) drops out of the children, while B2 stays.
            int b = Db.Cow(herd, "B", new DateTime(2011, 1, 1), new DateTime(2018, 5, 1), 36);
            Db.Calf(herd, a, "A1", "B", new DateTime(2012, 1, 1));
            Db.Calf(herd, a, "A2", "H", new DateTime(2013, 1, 1));
            Db.Calf(herd, b, "B1", "S", new DateTime(2014, 1, 1), new DateTime(2016, 1, 1), 30);
            Db.Calf(herd, b, "B2", "H", new DateTime(2015, 1, 1));
            // The other herd's cow, calf and bull must not appear in any count for herd.
            int x = Db.Cow(other, "X", new DateTime(2010, 1, 1));
            Db.Calf(other, x, "X1", "B", new DateTime(2012, 1, 1));
            Db.Bull(other, "XB", new DateTime(2010, 1, 1));

            var dos = new DateTime(2020, 1, 1);
            using (var ctx = new LiDaStContext())
            {
                var filter = new AnimalGroupFilter { HerdID = herd };
                // Traced: males are father B1 plus calf A1 (sex "B") = 2; females are mother A
                // plus calves A2 and B2 (sex "H") = 3.
                Assert.Equal((2, 3), ApeCounts(ctx, DataSource.CowSense, filter, dos));
                Assert.Equal(2, ctx.GetAnimals(DataSource.CowSense, AnimalClass.Father, filter).Count());
                // Parturitions are not disposal-filtered here: all four calves of herd count, B1
                // included.
                Assert.Equal(4, ctx.GetAnimals(DataSource.CowSense, AnimalClass.Parturition, filter).Count());

                // CowSense mothers are selected by their numeric ID as a string, while the PHS
                // test below selects by character ID.
                var sub = new AnimalGroupFilter { HerdID = herd, SelectedMothersIDs = new List<string> { a.ToString() } };
                // Only mother A and her calves A1 and A2 remain, but father B1 still counts,
                // because the mother selection does not narrow fathers: (2, 2).
                Assert.Equal((2, 2), ApeCounts(ctx, DataSource.CowSense, sub, dos));
                var calves = ctx.GetAnimals(DataSource.CowSense, AnimalClass.Child, sub).OrderBy(c => c.CharID).ToList();
                Assert.Equal(new[] { "A1", "A2" }, calves.Select(c => c.CharID));
                Assert.Equal(new[] { true, false }, calves.Select(c => c.IsMale));
                Assert.All(calves, c => Assert.Equal(a, c.Mother_ID));
            }
        }

        [Fact]
        public void GetAnimals_PHS_HerdSubHerdAndDisposalFilters()
        {
            string herd = Db.NewHerd(), other = Db.NewHerd();
            // PHS character IDs carry the herd string as a prefix, so the same names in other give
            // different IDs.
            Db.Dam(herd, herd + "D1", new DateTime(2010, 1, 1));
            Db.Dam(herd, herd + "D2", new DateTime(2011, 1, 1), new DateTime(2018, 5, 1), 36);
            Db.Offspring(herd, herd + "D1", herd + "O1", "m", new DateTime(2012, 1, 1));
            Db.Offspring(herd, herd + "D1", herd + "O2", "f", new DateTime(2013, 1, 1));
            Db.Offspring(herd, herd + "D2", herd + "O3", "m", new DateTime(2014, 1, 1), new DateTime(2016, 1, 1), 30);
            Db.Offspring(herd, herd + "D2", herd + "O4", "f", new DateTime(2015, 1, 1));
            Db.Dam(other, other + "D1", new DateTime(2010, 1, 1));
            Db.Offspring(other, other + "D1", other + "O1", "m", new DateTime(2012, 1, 1));

            var dos = new DateTime(2020, 1, 1);
            using (var ctx = new LiDaStContext())
            {
                var filter = new AnimalGroupFilter { HerdID = herd };
                // Traced: no fathers; males are O1; females are D1, O2 and O4 = 3, since D2 and O3
                // are disposed before dos.
                Assert.Equal((1, 3), ApeCounts(ctx, DataSource.PHS, filter, dos));
                // Agrees with the father count of 0 inside the (1, 3) above.
                Assert.Equal(0, ctx.GetBullsCount(DataSource.PHS, filter));
                var births = ctx.GetAnimals(DataSource.PHS, AnimalClass.Parturition, filter).OrderBy(p => p.CharID).ToList();
                // Sorting by CharID O1 to O4 puts the mothers in the order D1, D1, D2, D2.
                Assert.Equal(new[] { herd + "D1", herd + "D1", herd + "D2", herd + "D2" }, births.Select(p => p.Mother_CharID));

                var sub = new AnimalGroupFilter { HerdID = herd, SelectedMothersIDs = new List<string> { herd + "D1" } };
                // With mother D1 only: male O1; females D1 and O2.
                Assert.Equal((1, 2), ApeCounts(ctx, DataSource.PHS, sub, dos));
            }
        }

        /// <summary>
        /// Dam A: born 1 Jan 2010, litters on 1 Mar 2012, 11 Mar 2013 (twins) and 1 Apr 2014;
        /// dam B: born 1 Jun 2011, one litter on 1 Jun 2013; dam C: no litter.
        /// </summary>
        static (string herd, int a, int c) SeedParturitions()
        {
            string herd = Db.NewHerd();
            int a = Db.Cow(herd, "A", new DateTime(2010, 1, 1));
            int b = Db.Cow(herd, "B", new DateTime(2011, 6, 1));
            int c = Db.Cow(herd, "C", new DateTime(2012, 1, 1));
            // 790 days after A's birth: 730 days to 2012 plus 31 for January and 29 for the leap
            // February.
            Db.Calf(herd, a, "A1", "H", new DateTime(2012, 3, 1));
            // 375 days after A1: a full year to 1 Mar 2013 plus 10.
            Db.Calf(herd, a, "A2", "B", new DateTime(2013, 3, 11));
            // Same date as A2, so A2 and A3 form one litter of size 2.
            Db.Calf(herd, a, "A3", "H", new DateTime(2013, 3, 11));
            // 386 days after the twins: 365 to 11 Mar 2014 plus 21.
            Db.Calf(herd, a, "A4", "S", new DateTime(2014, 4, 1));
            // 731 days after B's birth, because the year to June 2012 holds 29 February.
            Db.Calf(herd, b, "B1", "H", new DateTime(2013, 6, 1));
            // B2 has no birth date, and the offspring count of 5 below expects it to be left out.
            Db.Calf(herd, b, "B2", "H", null);
            return (herd, a, c);
        }

        [Fact]
        public void GetAllParturitions_FirstParturitionIntervalsAndLitterSizes()
        {
            var (herd, _, _) = SeedParturitions();
            using (var ctx = new LiDaStContext())
            {
                ctx.GetAllParturitions(DataSource.CowSense, new AnimalGroupFilter { HerdID = herd },
                    out List<long> first, out List<long> interLitter, out List<long> litterSize);
                // One entry per dam with litters, in the order A then B; C adds nothing.
                Assert.Equal(new long[] { 790, 731 }, first);
                Assert.Equal(new long[] { 375, 386 }, interLitter);
                // One entry per litter, grouped by date: A's 1, 2 (twins), 1, then B's 1.
                Assert.Equal(new long[] { 1, 2, 1, 1 }, litterSize);
                Assert.Equal(5, ctx.GetOffspringCount(DataSource.CowSense, new AnimalGroupFilter { HerdID = herd }));
            }
        }

        [Fact]
        public void GetCowSelectInfo_FiguresPerDam()
        {
            var (herd, a, c) = SeedParturitions();
            // A dam whose own birth date is missing.
            int n = Db.Cow(herd, "N", null);
            Db.Calf(herd, n, "N1", "B", new DateTime(2014, 5, 1));
            using (var ctx = new LiDaStContext())
            {
                var infos = ctx.GetCowSelectInfo(DataSource.CowSense, new AnimalGroupFilter { HerdID = herd }, Year)
                               .ToDictionary(i => i.UniqueID);
                // Dams A, B, C and N: C without litters and N without a birth date are still
                // listed.
                Assert.Equal(4, infos.Count);
                var damA = infos[a.ToString()];
                Assert.Equal("A", damA.AnimalName);
                Assert.Equal(4, damA.LifetimeProduction);
                Assert.Equal(790 / 365.25, damA.AgeAtFirstParturition, 6);
                // The mean of A's two gaps is (375 + 386) / 2 = 380.5 days, shown in years.
                Assert.Equal(380.5 / 365.25, damA.ParturitionIntervalAvg.Value, 6);
                Assert.Equal(375 / 365.25, damA.ParturitionIntervalMin.Value, 6);
                Assert.Equal(386 / 365.25, damA.ParturitionIntervalMax.Value, 6);
                var damC = infos[c.ToString()];
                Assert.Equal(0, damC.LifetimeProduction);
                // With no intervals the average is null rather than zero.
                Assert.Null(damC.ParturitionIntervalAvg);
                // N has no age at first parturition, but her calf still counts in her production.
                Assert.Equal(1, infos[n.ToString()].LifetimeProduction);
            }
        }

        [Fact]
        public void GetDisposals_MarksCullsFromDisposalCodes()
        {
            string herd = Db.NewHerd();
            int cow = Db.Cow(herd, "C", new DateTime(2010, 1, 1), new DateTime(2016, 1, 1), 37);
            Db.Cow(herd, "N", null, new DateTime(2016, 1, 1), 36);
            Db.Bull(herd, "B", new DateTime(2010, 1, 1), new DateTime(2017, 1, 1), 60);
            Db.Calf(herd, cow, "K1", "S", new DateTime(2012, 1, 1), new DateTime(2013, 1, 1), 36);
            Db.Calf(herd, cow, "K2", "H", new DateTime(2013, 1, 1), new DateTime(2013, 2, 1), 4);
            Db.Calf(herd, cow, "K3", "H", new DateTime(2014, 1, 1));
            using (var ctx = new LiDaStContext())
            {
                var disposals = ctx.GetDisposals(DataSource.CowSense, new AnimalGroupFilter { HerdID = herd })
                                   .ToDictionary(d => d.CharID);
                // N is missing although it has a disposal date, and it is the only animal without
                // a birth date; K3 is listed although never disposed. The asserts expect codes 36
                // and 60 to mark a cull and 37 and 4 not to.
                Assert.Equal(new[] { "B", "C", "K1", "K2", "K3" }, disposals.Keys.OrderBy(k => k));
                Assert.True(disposals["K1"].IsCull);
                Assert.True(disposals["B"].IsCull);
                Assert.False(disposals["C"].IsCull);
                Assert.False(disposals["K2"].IsCull);
                Assert.False(disposals["K3"].IsCull);
            }
        }

        [Fact]
        public void HelpTexts_AnchorsReadBackByWindowPrefix()
        {
            string window = Db.NewHerd();
            using (var ctx = new LiDaStContext())
            {
                ctx.HelpText.Add(new HelpText { Anchor = window + ".LAB_A", ShortHelpText = "Help A" });
                ctx.HelpText.Add(new HelpText { Anchor = window + ".LAB_B" });
                // This anchor shares the window text but lacks the dot right after it.
                ctx.HelpText.Add(new HelpText { Anchor = window + "X.LAB_C" });
                // SaveChanges returns the number of rows written, one per added HelpText.
                Assert.Equal(3, ctx.SaveChanges());
            }
            // A second context reads the rows back from the store rather than from the first
            // context's tracked entities.
            using (var ctx = new LiDaStContext())
            {
                // The query of BaseWindow.InitHelpTexts.
                var ht = (from h in ctx.HelpText where h.Anchor.StartsWith(window + ".") select h).ToDictionary(h => h.Anchor);
                // The dot in the prefix keeps window + "X.LAB_C" out.
                Assert.Equal(new[] { window + ".LAB_A", window + ".LAB_B" }, ht.Keys.OrderBy(k => k));
                Assert.Equal("Help A", ht[window + ".LAB_A"].ShortHelpText);
            }
        }

        [Fact]
        public void ContextWithoutArguments_UsesTheChosenConnection()
        {
            try
            {
                Db.ConnectionName = "NoSuchConnection";
                // ThrowsAny accepts any exception type, so the test only requires the query to
                // fail under the unknown name.
                Assert.ThrowsAny<Exception>(() => { using (var ctx = new LiDaStContext()) ctx.GetHerdIDs(DataSource.CowSense); });
            }
            finally
            {
                // The reset sits in finally, so the context created below sees the usual name even
                // if the assertion above fails.
                Db.ConnectionName = "LiDaStContext";
            }
            using (var ctx = new LiDaStContext())
                Assert.NotNull(ctx.GetHerdIDs(DataSource.CowSense));
        }
    }
}
