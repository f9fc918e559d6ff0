/*
 * Checks whether a named database on a server matches any of a set of database types, opening a
 * separate connection for each check. VerifyAnyOfType tries the types one by one through
 * VerifyDatabaseType, which sends H2N3 to one check and every other type to a side-tracker
 * service. Both methods log any exception, report it to telemetry and return false.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Telemetry;

namespace ZenreVex.Database
{
	public class DatabaseTypesHelper
	{
		static DatabaseTypesHelper()
		{
			// SideTrackers holds three of the five types in AllDatabaseTypes and leaves out H2N2
			// and H2N3.
			DatabaseTypesHelper.SideTrackers = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4;

			DatabaseTypesHelper.AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.H2N2 | DatabaseTypes.H2N3;
		}


		public static DatabaseTypes AllDatabaseTypes;
		public static DatabaseTypes SideTrackers;

		public static Boolean VerifyAnyOfType(ServerConnection sc, String databaseName, DatabaseTypes databaseTypes)
		{
			try
			{
				// Any stops at the first type that verifies, so no connection is opened for the
				// types after it.
				return databaseTypes.GetFlags().Any(x => DatabaseTypesHelper.VerifyDatabaseType(sc, databaseName, x));
			}
			catch (Exception e)
			{
				LogSessions.Database.LogException($"in DatabaseTypesHelper.VerifyAnyOfType ", e);
				Telemetric.Main.TrackException(e);

				return false;
			}
		}

		public static Boolean VerifyDatabaseType(ServerConnection sc, String databaseName, DatabaseTypes dbTypes)
		{
			try
			{
				if (dbTypes == DatabaseTypes.H2N3)
				{
					using (var conn = sc.Open(databaseName))
					{
						return DatabaseService.IsCalsaLia3Database(conn);
					}
				}
				else
				{
					using (var conn = sc.Open(databaseName))
					{
						var service = SideTrackersHelper.GetSideTrackerService(dbTypes, null, sc);
						return service.VerifyDatabaseType(conn);
					}
				}
			}
			catch (Exception e)
			{
				LogSessions.Database.LogException($"in VerifyDatabaseType {dbTypes}", e);
				Telemetric.Main.TrackException(e);

				return false;
			}
		}
	}
}
