/*
 * Drives the pg_ctl.exe bundled under the working directory to create, check, start and stop a
 * local PostgreSQL cluster, and asks a running server over Npgsql for its data directory. Each
 * pg_ctl call goes through ExecutePgCtl, with paths stripped of double quotes before they are
 * placed inside quoted arguments. The Async variants just run the matching synchronous method on a
 * task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Npgsql;

namespace Common
{
    public class PgBundledServerHelper
    {
        /// <summary>
        /// The path is fixed once, at type initialization, from the current directory at that
        /// moment; a 32-bit OS gets the "pgsql x86" folder.
        /// </summary>
        public static readonly string PgsqlBinDirectory = Environment.Is64BitOperatingSystem ?
            Environment.CurrentDirectory + "\\pgsql\\bin" : Environment.CurrentDirectory + "\\pgsql x86\\bin";

        public static Task<bool> IsServerActiveAsync(string dataDirectoty)
        {
            return Task.Factory.StartNew(() => IsServerActive(dataDirectoty));
        }

        public static bool IsServerActive(string dataDirectory)
        {
            try
            {
                // Success is judged only by whether this call throws; any exception, whatever its
                // cause, yields false.
                ExecutePgCtl($"status  -D \"{SanitizeArgument(dataDirectory)}\"");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsDatabaseCluster(string directory)
        {
            return Directory.Exists(directory) && File.Exists(Path.Combine(directory, "postgresql.conf"));
        }

        public static Task<string> GetDatabaseClusterAsync(int activeServerPort)
        {
            return Task.Factory.StartNew(() => GetDatabaseCluster(activeServerPort));
        }

        public static string GetDatabaseCluster(int activeServerPort)
        {
            // The connection string sets no password and connects as postgres on the loopback
            // address.
            using (var connection = new NpgsqlConnection($"Host=127.0.0.1; Port={activeServerPort}; User ID=postgres;"))
            {
                connection.Open();

                using (var command = new NpgsqlCommand("SHOW data_directory", connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Forward slashes become backslashes, so C:/data/pg is returned as
                            // C:\data\pg; if no row is read, null is returned.
                            return reader[0].ToString().Replace(@"/", @"\");
                        }
                        return null;
                    }
                }
            }
        }
        public static void InitDatabaseCluster(string dataDirectory)
        {
            // The -o text goes to initdb, setting superuser postgres, UTF8 encoding and C locale.
            ExecutePgCtl($"initdb -D \"{SanitizeArgument(dataDirectory)}\"  -o \" --username=postgres --encoding=UTF8 --locale=C\"");
        }

        public static Task StartServerAsync(string dataDirectory, int port, string logFileName)
        {
            return Task.Factory.StartNew(() => StartServer(dataDirectory, port, logFileName));
        }

        public static void StartServer(string dataDirectory, int port, string logFileName)
        {
            // -w waits for startup to finish; -o passes the port, 512MB shared buffers and the
            // temp_buffers and work_mem settings to the server.
            ExecutePgCtl($@"start -w  -D ""{SanitizeArgument(dataDirectory)}"" -l ""{SanitizeArgument(logFileName)}"" -m fast -o ""-B 512MB -p {port} -c temp_buffers=32MB -c work_mem=32MB""");
        }

        public static Task StopServerAsync(string dataDirectory)
        {
            return Task.Factory.StartNew(() => StopServer(dataDirectory));
        }

        public static void StopServer(string dataDirectory)
        {
            ExecutePgCtl($"stop -w -D \"{SanitizeArgument(dataDirectory)}\"");
        }

        public static void RestartServer(string dataDirectory, int port, string logFileName)
        {
            // If StopServer throws, StartServer does not run.
            StopServer(dataDirectory);
            StartServer(dataDirectory, port, logFileName);
        }

        private static string SanitizeArgument(string value)
        {
            // Removing quotes keeps a value from closing its quoted argument early; null stays
            // null and interpolates as an empty path.
            return value?.Replace("\"", string.Empty);
        }

        private static string ExecutePgCtl(string arguments)
        {
            return ExternalExeHelper.Execute($@"{PgsqlBinDirectory}\pg_ctl.exe", arguments);
        }
    }
}
