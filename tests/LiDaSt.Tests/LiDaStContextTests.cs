using System;
using System.Collections.Generic;
using System.Linq;
using LiDaSt.Data;
using Xunit;

namespace LiDaSt.Tests
{
    public class LiDaStContextTests
    {
        static readonly DateTime D = new DateTime(2015, 3, 1);

        [Fact]
        public void GetHerdIDs_ListsEachHerdOnce()
        {
            string h1 = Db.NewHerd(), h2 = Db.NewHerd();
            Db.Cow(h1, "C1", D); Db.Cow(h1, "C2", D); Db.Cow(h2, "C3", D);
            Db.Dam(h1, "D1", D); Db.Dam(h2, "D2", D); Db.Dam(h2, "D3", D);
            using (var ctx = new LiDaStContext())
            {
                foreach (var ds in new[] { DataSource.CowSense, DataSource.PHS })
                {
                    List<string> herds = ctx.GetHerdIDs(ds);
                    Assert.Equal(1, herds.Count(h => h == h1));
                    Assert.Equal(1, herds.Count(h => h == h2));
                }
            }
        }
    }
}
