using MSUtil;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace LiDaSt.Data
{
    public class LiDaStContext : DbContext
    {
    #region (public) Constructor

      /// <summary>
      /// Creates a new instance of Entity Data Model: a <see cref="DbContext"/>
      /// subclass that automatically sets the connectionString to the one defined
      /// in the model itself.
      /// </summary>
      /// <param name="databaseName">Name of database. Database name MUST MATCH
      /// the database! For MySQL case matters.</param>
      /// <param name="userName"></param>
      /// <param name="password"></param>
      /// <param name="database">Name of database schema; as given in
      /// <see cref="OnGetDBConfig"/></param>
      /// <exception cref="System.ArgumentException">In case of no valid connection information
      /// </exception>
      public LiDaStContext(string databaseName, 
                           string userName = null, string password = null, string database = null)
        : base(GetConnectionString(ref databaseName, userName, password, database))
      {
        // GetConnectionString may fill in databaseName through ref from the event handler. Null
        // here means neither the caller nor a handler supplied a name.
        if (databaseName == null)
          throw new ArgumentException("Kein Datenbankname angegeben");
      }

      public LiDaStContext()
        : this(null)
      {
      }

      /// <summary>
      /// Returns a connection string to be used as argument of <see cref="DbContext.DbContext(string)"/>.
      /// If none of the arguments is specified, the function checks if the event
      /// <see cref="OnGetDBConfig"/> has a handler. If not, the connection string
      /// is created from the name given by <param name="database">database</param>
      /// and pointing to the corresponding named connection in the application's
      /// configuration file.
      /// </summary>
      /// <param name="database"></param>
      /// <param name="userName"></param>
      /// <param name="password"></param>
      /// <param name="schema">Name of database schema; as given in
      /// <see cref="OnGetDBConfig"/> DBConfigEventArgs.Database</param>
      /// <returns></returns>
      private static string GetConnectionString(ref string database, 
                                          string userName = null, string password = null, string schema = null)
      {
        string cs = String.Empty;
        DBConfigEventArgs DBCE = null;

        // The configuration event is consulted only when no database name is passed. Explicit
        // arguments given by the caller take precedence over the values the handler supplies.
        if (database == null && OnGetDBConfig != null)
        {
          DBCE = new DBConfigEventArgs();
          OnGetDBConfig(null, DBCE);
          database = DBCE.DatabaseName;
          if (String.IsNullOrEmpty(userName)) userName = DBCE.UserName;
          if (String.IsNullOrEmpty(password)) password = DBCE.Password;
          if (String.IsNullOrEmpty(schema)) schema = DBCE.Database;
        }
        if (database != null)
        {
          // Without a handler, or without an interactive login, the name refers to a named
          // connection string in the application configuration file.
          if (DBCE == null || !DBCE.HasUserLogin)
          {
            cs = String.Format("name={0}", database);
          }
          else if (DBCE != null)
          {
            // An interactive login needs both user name and password, either from the arguments or
            // from the event handler.
            if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password))
              throw new System.ArgumentException("username or password not found");

            var sqlConnectionStringBuilder = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder
            {
              Server = DBCE.ServerAddress,
              Database = schema,
              UserID = userName,
              Password = password,
              PersistSecurityInfo = false,
              IntegratedSecurity = false,
            };

            // The timeout is applied only when the handler sets one, so otherwise the provider
            // default remains.
            if (DBCE.Timeout != null)
              sqlConnectionStringBuilder.ConnectionTimeout = (uint)(DBCE.Timeout ?? 0);

            var entityBuilder = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();
            entityBuilder.Provider = "MySql.Data.MySqlClient";
            entityBuilder.ProviderConnectionString = sqlConnectionStringBuilder.ToString();
            // The metadata names the embedded model resources, so it must match the resource names
            // of the model in this assembly.
            entityBuilder.Metadata = "res://*/Data.LiDaStModel.csdl|res://*/Data.LiDaStModel.ssdl|res://*/Data.LiDaStModel.msl";

            cs = entityBuilder.ToString();
          }
        }
        return cs;
      }

      public class DBConfigEventArgs : EventArgs
      {
        public string DatabaseName { get; set; }
        public string ServerAddress { get; set; }
        public string Database { get; set; }
        public bool HasUserLogin { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int? Timeout { get; set; }
      }

      public delegate void DBConfigEventHandler(object sender, DBConfigEventArgs e);

      /// <summary>
      /// The event handler must set the properties
      /// <see cref="DBConfigEventArgs.DatabaseName"/>, <see cref="DBConfigEventArgs.ServerAddress"/>
      /// and <see cref="DBConfigEventArgs.Database"/>.
      /// <see cref="DBConfigEventArgs.HasUserLogin"/> can be set to true in order to
      /// enforce an interactive user login. In this case the event argument's properties
      /// <see cref="DBConfigEventArgs.UserName"/> and <see cref="DBConfigEventArgs.Password"/>
      /// also need to be set and there must not be an entry string of the form
      /// 'userid=&lt;name&gt;;password=&lt;pwd&gt;' in the database's connection string.
      /// </summary>
      public static event DBConfigEventHandler OnGetDBConfig;
      #endregion

      #region Model

      protected override void OnModelCreating(DbModelBuilder modelBuilder)
      {
        // The model is database-first and comes from the EDMX metadata, so code-first model
        // building must not run.
        throw new UnintentionalCodeFirstException();
      }

      public virtual DbSet<CS_Calf> CS_Calf { get; set; }
      public virtual DbSet<CS_Bull> CS_Bull { get; set; }
      public virtual DbSet<CS_Cow> CS_Cow { get; set; }
      public virtual DbSet<PRY> PRY { get; set; }
      public virtual DbSet<PHS_Dam> PHS_Dam { get; set; }
      public virtual DbSet<PHS_Sire> PHS_Sire { get; set; }
      public virtual DbSet<HelpText> HelpText { get; set; }

      #endregion

      #region (public) Methods

      /// <summary>
      /// Checks if any of the entities within the ChangeTracker are in an UnSavedStates
      /// </summary>
      /// <returns><c>true</c> if any of the entities within the ChangeTracker are in an UnSavedStates;
      /// otherwise <c>false</c></returns>
      public bool HasUnsavedChanges()
      {
        // Unchanged and Detached entries do not count as unsaved.
        return this.ChangeTracker.Entries().Any(e => e.State == EntityState.Added ||
                                                     e.State == EntityState.Modified ||
                                                     e.State == EntityState.Deleted);
      }

      public static void HandleException(Exception exc, string message)
      {
        // Validation errors are expanded per entity and property, because the exception message
        // alone does not list them.
        if (exc is System.Data.Entity.Validation.DbEntityValidationException)
        {
          StringBuilder sb = new StringBuilder();
          foreach (var eve in ((System.Data.Entity.Validation.DbEntityValidationException)exc).EntityValidationErrors)
          {
            sb.AppendFormat("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:\n",
                eve.Entry.Entity.GetType().Name, eve.Entry.State);
            foreach (var ve in eve.ValidationErrors)
            {
              sb.AppendFormat("- Property: \"{0}\", Error: \"{1}\"\n",
                  ve.PropertyName, ve.ErrorMessage);
            }
          }
          message += "\n" + sb.ToString();
        }
        Utility.HandleException(exc, message);
      }

    #endregion

    #region (public) QUERIES
      /// <summary>
      /// Returns a list of the distinct HerdIDs of the data source <paramref name="ds"/>
      /// in this DataModel.
      /// </summary>
      /// <param name="ds">Specifies table</param>
      /// <returns></returns>
      public List<string> GetHerdIDs(DataSource ds)
      {
        List<string> lRetVal = null;
        // For any other data source, null is returned.
        switch (ds)
        {
          case DataSource.CowSense:
            var query = this.CS_Cow.Select(cow => cow.Herd_ID).Distinct();
            lRetVal = query.ToList();
            break;
          case DataSource.PHS:
            var query1 = this.PHS_Dam.Select(dam => dam.Herd_ID).Distinct();
            lRetVal = query1.ToList();
            break;
        }
        return lRetVal;
      }

      public IQueryable<AnimalInfo> GetAnimals(DataSource ds, AnimalClass ac, AnimalGroupFilter filter)
      {
        IQueryable<AnimalInfo> animals = null;
        bool bMultHerds = false;    //< Allow animals from arbitrary herds
        switch (ds)
        {
          case DataSource.CowSense:
            switch (ac)
            {
              case AnimalClass.Child:
                animals = this.CS_Calf.Select(
                    c => new AnimalInfo {
                      Class = AnimalClass.Child,
                      HerdID = c.Herd_ID,
                      ID = c.ID,
                      CharID = c.CalfChar_ID,
                      IsMale = c.Sex == "B" || c.Sex == "S",
                      Mother_ID = c.FK_Cow_ID,
                      Mother_CharID = String.Empty,
                      BirthDate = c.BirthDate,
                      DisposalDate = c.DisposalDate,
                      DisposalCode = c.DisposalCode,
                      Mother_BirthDate = null
                    });
                if (filter.SelectedMothersIDs != null)
                  animals = animals.Where(animal => filter.SelectedMothersIDs.Contains(animal.Mother_ID.ToString()));
                break;
              case AnimalClass.Father:
                animals = this.CS_Bull.Select(
                    c => new AnimalInfo {
                      Class = AnimalClass.Father,
                      HerdID = c.Herd_ID,
                      ID = c.ID,
                      CharID = c.Bull_ID,
                      IsMale = true,
                      Mother_ID = null,
                      Mother_CharID = String.Empty,
                      BirthDate = c.BirthDate,
                      DisposalDate = c.DisposalDate,
                      DisposalCode = c.DisposalCode,
                      Mother_BirthDate = null
                    });
                break;
              case AnimalClass.Mother:
                animals = this.CS_Cow.Select(
                    c => new AnimalInfo
                    {
                      Class = AnimalClass.Mother,
                      HerdID = c.Herd_ID,
                      ID = c.ID,
                      CharID = c.Cow_ID,
                      IsMale = false,
                      Mother_ID = null,
                      Mother_CharID = String.Empty,
                      BirthDate = c.BirthDate,
                      DisposalDate = c.DisposalDate,
                      DisposalCode = c.DisposalCode,
                      Mother_BirthDate = null
                    });
                if (filter.SelectedMothersIDs != null)
                  animals = animals.Where(animal => filter.SelectedMothersIDs.Contains(animal.ID.ToString()));
                break;
              case AnimalClass.Parturition:
                bMultHerds = true;
                // The mother and child sub-queries are still filtered by herd in their own
                // recursive calls; only the joined result skips the extra herd filter below.
                animals = GetAnimals(ds, AnimalClass.Mother, filter).Join(GetAnimals(ds, AnimalClass.Child, filter),
                  mother => mother.ID, child => child.Mother_ID,
                  (mother, child) => new AnimalInfo
                  {
                    Class = AnimalClass.Parturition,
                    HerdID = mother.HerdID,
                    ID = child.ID,
                    CharID = child.CharID,
                    IsMale = child.IsMale,
                    Mother_ID = mother.ID,
                    Mother_CharID = mother.CharID,
                    BirthDate = child.BirthDate,
                    DisposalDate = child.DisposalDate,
                    DisposalCode = child.DisposalCode,
                    Mother_BirthDate = mother.BirthDate
                  });
                break;
            }
            break;
          case DataSource.PHS:
            switch (ac)
            {
              case AnimalClass.Child:
                animals = this.PHS_Sire.Select(
                    c => new AnimalInfo {
                      Class = AnimalClass.Child,
                      HerdID = c.Herd_ID,
                      ID = c.ID,
                      CharID = c.Animal_ID,
                      IsMale = c.Sex == "m",
                      Mother_ID = 0,
                      Mother_CharID = c.Dam_ID,
                      BirthDate = c.BirthDate,
                      DisposalDate = c.ExitDate,
                      DisposalCode = c.DisposalCode,
                      Mother_BirthDate = null
                    });
                if (filter.SelectedMothersIDs != null)
                  animals = animals.Where(animal => filter.SelectedMothersIDs.Contains(animal.Mother_CharID));
                break;
              case AnimalClass.Father:
                // PHS has no sire table here, so fathers yield an empty sequence and a count of 0.
                animals = new List<AnimalInfo>().AsQueryable();
                break;
              case AnimalClass.Mother:
                animals = this.PHS_Dam.Select(
                    c => new AnimalInfo
                    {
                      Class = AnimalClass.Mother,
                      HerdID = c.Herd_ID,
                      ID = c.ID,
                      CharID = c.Animal_ID,
                      IsMale = false,
                      Mother_ID = null,
                      Mother_CharID = String.Empty,
                      BirthDate = c.BirthDate,
                      DisposalDate = c.ExitDate,
                      DisposalCode = c.DisposalCode,
                      Mother_BirthDate = null
                    });
                if (filter.SelectedMothersIDs != null)
                  animals = animals.Where(animal => filter.SelectedMothersIDs.Contains(animal.CharID));
                break;
              case AnimalClass.Parturition:
                bMultHerds = true;
                // PHS links a child to its dam through the text ID, not the numeric key, so
                // Mother_ID in each result comes from the dam.
                animals = GetAnimals(ds, AnimalClass.Mother, filter).Join(GetAnimals(ds, AnimalClass.Child, filter),
                  mother => mother.CharID, child => child.Mother_CharID,
                  (mother, child) => new AnimalInfo
                  {
                    Class = AnimalClass.Parturition,
                    HerdID = mother.HerdID,
                    ID = child.ID,
                    CharID = child.CharID,
                    IsMale = child.IsMale,
                    Mother_ID = mother.ID,
                    Mother_CharID = mother.CharID,
                    BirthDate = child.BirthDate,
                    DisposalDate = child.DisposalDate,
                    DisposalCode = child.DisposalCode,
                    Mother_BirthDate = mother.BirthDate
                  });
                break;
            }
            break;
        }
        // In case of parturitions interherd relations are allowed
        if (!bMultHerds)
          animals = animals.Where(a => a.HerdID == filter.HerdID);
        return animals;
      }

      /// <summary>
      /// Counts the cows (or sows or ewes) indicated by <paramref name="filter"/>.
      /// </summary>
      /// <param name="ds">The data source, normaly DataSource.CowSense or DataSource.PHS</param>
      /// <param name="filter">Used filter parameters</param>
      /// <returns></returns>
      public int GetCowsCount(DataSource ds, AnimalGroupFilter filter)
      {
        Debug.Assert(filter != null);
        PerformanceTester PT = new PerformanceTester("CowCount");
        int iCowCount = 0;
        {
          iCowCount = this.GetAnimals(ds, AnimalClass.Mother, filter).Count();
        }
        PT.Out();
        return iCowCount;
      }

      

      /// <summary>
      /// Counts all bulls (or male goats or rams) in this preset.
      /// </summary>
      /// <param name="ds">The data source, normaly DataSource.CowSense or DataSource.PHS</param>
      /// <param name="filter">Used filter parameters</param>
      /// <returns></returns>
      public int GetBullsCount(DataSource ds, AnimalGroupFilter filter)
      {
        Debug.Assert(filter != null);
        PerformanceTester PT = new PerformanceTester("BullCount");
        int iBullCount = 0;
        {
          iBullCount = this.GetAnimals(ds, AnimalClass.Father, filter).Count();
        }
        PT.Out();
        return iBullCount;
      }

      /// <summary>
      /// Counts all offspring in this preset.
      /// </summary>
      /// <param name="ds">The data source, normaly DataSource.CowSense or DataSource.PHS</param>
      /// <param name="filter">Used filter parameters</param>
      /// <returns></returns>
      public int GetOffspringCount(DataSource ds, AnimalGroupFilter filter)
      {
        int iOffspringCount = 0;
        Debug.Assert(filter != null);
        PerformanceTester PT = new PerformanceTester("OffspringCount");
        {
          try
          {
            // Only births where both dam and calf dates are known are counted, matching the
            // records used for the parturition statistics.
            iOffspringCount = this.GetAnimals(ds, AnimalClass.Parturition, filter)
                .Where(a => a.Mother_BirthDate != null && a.BirthDate != null)
                .Count();
            PT.Out();
          }
          catch (Exception exc)
          {
            // On error the failure is reported and the count returned is 0.
            Utility.HandleException(exc, "Error reading Offspring count");
          }
        }
        return iOffspringCount;
      }

      /// <summary>
      /// Converts the parturitions sorted by <see cref="ParturitionInfo.CowID"/>
      /// and <see cref="ParturitionInfo.Calf_DOB"/> to lists of first parturition,
      /// inter litter interval and litter size.
      /// </summary>
      /// <param name="parturitions"></param>
      /// <param name="firstParturition"></param>
      /// <param name="interLitter"></param>
      /// <param name="litterSize"></param>
      public void ConvertParturitionInfo(IEnumerable<ParturitionInfo> parturitions, 
        out List<long> firstParturition, out List<long> interLitter,out List<long> litterSize)
      {
        firstParturition = new List<long>();
        interLitter = new List<long>();
        litterSize = new List<long>();
        int iPrevCowId = -1;
        DateTime dtLastCD = default(DateTime);
        foreach (var x in parturitions)
        {
          Debug.Assert(x.Calf_DOB.HasValue);
          Debug.Assert(x.Cow_DOB.HasValue);
          // A new CowID starts a new dam. The input must be grouped by CowID and ordered by calf
          // birth date; otherwise one dam is split into several first parturitions and the
          // intervals come out negative or wrong. On empty input all three lists stay empty.
          if (x.CowID != iPrevCowId)
          {
            iPrevCowId = x.CowID;
            // Age at first birth is measured in whole days from the dam's birth to the first
            // calf's birth. The cast truncates, so 400.9 days becomes 400.
            firstParturition.Add((int)(x.Calf_DOB.Value - x.Cow_DOB.Value).TotalDays);
            litterSize.Add(1);
          }
          else
          {
            // Parturitions for one dam arrive sorted by birth date, so calves sharing the previous
            // birth date belong to the same litter and only grow its size. Example: calves on 1
            // March, 1 March and 20 October give litter sizes 2 and 1, with one interval of 233
            // days.
            if (x.Calf_DOB == dtLastCD)
            {
              litterSize[litterSize.Count - 1]++;
            }
            else
            {
              // Each new litter adds the gap in days to the previous litter's date, so every dam
              // contributes one interval fewer than she has litters.
              int iVal = (int)(x.Calf_DOB.Value - dtLastCD).TotalDays;
              interLitter.Add(iVal);
              litterSize.Add(1);
            }
          }
          // This is set after the comparison above, so it always holds the birth date of the
          // previous record, including records from the previous dam, whose value is never used
          // for the interval because a new CowID takes the other branch.
          dtLastCD = x.Calf_DOB.Value;
        }
      }


      /// <summary>
      /// Loads parturitions of the cows (or sows or ewes) indicated by <paramref name="filter"/>.
      /// </summary>
      /// <param name="ds">The data source, normaly DataSource.CowSense or DataSource.PHS</param>
      /// <param name="filter">Used filter parameters</param>
      /// <param name="firstParturition"></param>
      /// <param name="interLitter"></param>
      /// <param name="litterSize"></param>
      public void GetAllParturitions(DataSource ds, AnimalGroupFilter filter,
        out List<long> firstParturition, out List<long> interLitter, out List<long> litterSize)
      {
        Debug.Assert(filter != null);
        PerformanceTester PT = new PerformanceTester("Parturitions");
        firstParturition = null;
        interLitter = null;
        litterSize = null;
        try
        {
          var query =
              GetAnimals(ds, AnimalClass.Parturition, filter)
              .Where(a => a.Mother_BirthDate != null && a.BirthDate != null)
              .OrderBy(a => a.Mother_ID).ThenBy(a => a.BirthDate)
              .Select(a => new ParturitionInfo
              {
                CowID = (a.Mother_ID ?? 0),
                Cow_DOB = a.Mother_BirthDate,
                Calf_DOB = a.BirthDate
              });

          ConvertParturitionInfo(query, out firstParturition, out interLitter, out litterSize);
        }
        catch (Exception exc)
        {
          // On error the output lists stay null, so callers must handle null as well as empty
          // lists.
          Utility.HandleException(exc, "Error reading parturitions.");
        }
        PT.Out();
      }

      public class ParturitionInfo
      {
        public int CowID { get; set; }
        public DateTime? Cow_DOB { get; set; }
        public DateTime? Calf_DOB { get; set; }
      }

      /// <summary>
      /// Loads disposal info of the cows (or sows or ewes) indicated by <paramref name="filter"/>.
      /// </summary>
      /// <param name="ds">The data source, normaly DataSource.CowSense or DataSource.PHS</param>
      /// <param name="filter">Used filter parameters</param>
      /// <returns></returns>
      public List<AnimalInfo> GetDisposals(DataSource ds, AnimalGroupFilter filter)
      {
        PerformanceTester PT = new PerformanceTester("Disposals");
        List<AnimalInfo> outList = new List<AnimalInfo>();

        {
          IQueryable<AnimalInfo> list;

          try
          {
            list = this.GetAnimals(ds, AnimalClass.Child, filter).Where(c => c.BirthDate != null);
            outList.AddRange(list);

            list = this.GetAnimals(ds, AnimalClass.Mother, filter).Where(c => c.BirthDate != null);
            outList.AddRange(list);

            list = this.GetAnimals(ds, AnimalClass.Father, filter).Where(c => c.BirthDate != null);
            outList.AddRange(list);

            // Culls are worked out over children, mothers and fathers together. Animals without a
            // birth date were excluded above.
            DisposalCode.CalculateCulls(outList);

            PT.Out();
          }
          catch (Exception exc)
          {
            // On error the list returned holds whatever was loaded before the failure.
            Utility.HandleException(exc, "Error reading disposals");
          }
        }
        return outList;
      }

      public IEnumerable<CowSelectInfo> GetCowSelectInfo(DataSource ds, AnimalGroupFilter filter, TimeUnit timeUnit)
      {
        List<CowSelectInfo> result = new List<CowSelectInfo>();

        IQueryable<CowSelectInfo> mothers = null;
        switch (ds)
        {
          case DataSource.CowSense:
            // Unlike GetAnimals, this query restricts both the dams and their births to the
            // filter's herd.
            mothers = this.CS_Cow.Where(mother => mother.Herd_ID == filter.HerdID).
                    Select(mother => new CowSelectInfo()
                    {
                      UniqueID = mother.ID.ToString(),
                      AnimalName = mother.Cow_ID,
                      BirthDate = mother.BirthDate,
                      Parturitions = this.CS_Calf.Where(child =>
                                              child.Herd_ID == filter.HerdID &&
                                              child.FK_Cow_ID == mother.ID &&
                                              child.BirthDate != null)
                                              .OrderBy(c => c.BirthDate)
                                              .Select(c => (DateTime)c.BirthDate)
                    });
            break;
          case DataSource.PHS:
            mothers = this.PHS_Dam.Where(mother => mother.Herd_ID == filter.HerdID)
                      .Select(mother => new CowSelectInfo()
                      {
                        UniqueID = mother.Animal_ID,
                        AnimalName = mother.Animal_CharID,
                        BirthDate = mother.BirthDate,
                        Parturitions = this.PHS_Sire.Where(child =>
                                              child.Herd_ID == filter.HerdID &&
                                              child.Dam_ID == mother.Animal_ID)
                                              .OrderBy(c => c.BirthDate)
                                              .Select(c => c.BirthDate)
                      });
            break;
        }

        // Each cow gets a fresh CowSelectInfo that holds only the computed statistics. Dams with
        // no births still appear, with a LifetimeProduction of 0; a dam without a birth date of
        // her own gets her count but no figures.
        foreach (var cow in mothers)
        {
          CowSelectInfo sci = new CowSelectInfo();
          sci.UniqueID = cow.UniqueID;
          sci.AnimalName = cow.AnimalName;

          // Parturitions is queried again by Count and by each enumeration below, so every call
          // goes back to the source.
          sci.LifetimeProduction = cow.Parturitions.Count();
          if (sci.LifetimeProduction != 0 && cow.BirthDate != null)
          {
            // All entries get the same CowID, so ConvertParturitionInfo treats them as one dam and
            // yields exactly one first parturition, which the assertions below depend on.
            IEnumerable<ParturitionInfo> list = cow.Parturitions.Select(p => new ParturitionInfo { CowID = 0,
                                               Cow_DOB = cow.BirthDate,Calf_DOB = p });

            List<long> lFirstParturition, lInterLitter, lLitterSize;
            ConvertParturitionInfo(list, out lFirstParturition, out lInterLitter, out lLitterSize);   
               Debug.Assert(sci.LifetimeProduction == lLitterSize.Sum());
               Debug.Assert(lFirstParturition.Count() == 1);
               Debug.Assert(lLitterSize.Count() == (lInterLitter.Count() + 1));
            // Days are divided by the chosen time unit. For example, 730 days with a unit of 365
            // days gives an age of 2.
            sci.AgeAtFirstParturition = lFirstParturition[0] / timeUnit.Days;

            // A dam with a single litter has no interval, so the average, minimum and maximum keep
            // their defaults instead of Average throwing on an empty list.
            if (!(lInterLitter.Count() < 1))
            {
              sci.ParturitionIntervalAvg = lInterLitter.Average() / timeUnit.Days;
              sci.ParturitionIntervalMin = lInterLitter.Min() / timeUnit.Days;
              sci.ParturitionIntervalMax = lInterLitter.Max() / timeUnit.Days;
            }
          }
          result.Add(sci);
        }
        return result;
      }

    #endregion
    }
}
