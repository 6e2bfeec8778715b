/*
 * Holds one SqlConnection for its whole lifetime and opens it only when asked, so every caller
 * gets the same connection object.
 */
using System.Data;
using System.Data.SqlClient;

namespace elmeTia.Utilities.Utilities
{
    public class Cl_Connection
    {
        private readonly SqlConnection vrcConnection;

        public Cl_Connection(string vrpConnectionString)
        {
            vrcConnection = new SqlConnection(vrpConnectionString);
        }

        public SqlConnection GetConnection()
        {
            // Open throws if the server cannot be reached, and this class never closes the
            // connection.
            if (vrcConnection.State != ConnectionState.Open)
                vrcConnection.Open();
            return vrcConnection;
        }
    }
}
