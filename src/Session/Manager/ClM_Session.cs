/*
 * Wraps session stored procedures through Dapper extension methods on the connection from
 * Cl_Connection. The property names of each anonymous object become the procedure's parameter
 * names, so they must match the procedure's declared parameters. Sessions are saved with the
 * process's Windows user and workstation name and can be looked up by guid or by user and
 * computer. Their timestamp can be refreshed, and old ones are purged together with old blockades.
 */
using System;
using System.Data.SqlClient;
using Dapper;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Session.Manager
{
    public class ClM_Session
    {
        private readonly Cl_Connection vrcConnection;
        public ClM_Session(Cl_Connection vrpConnection)
        {
            vrcConnection = vrpConnection;
        }

        public void UpdateTimestamp(Guid vrpGuid)
        {
            vrcConnection.GetConnection().Execute("sp_sys_SessionTimestampUpdate", new { pr_guid = vrpGuid }, commandType: System.Data.CommandType.StoredProcedure);
        }

        public void DeleteOldSessionsAndBlockades(int vrpProgramId, int vrpMinutesOld)
        {
            vrcConnection.GetConnection().Execute("sp_sys_OldSessionsAndBlockadesDelete", new { pr_minutesOld = vrpMinutesOld, pr_prId = vrpProgramId }, commandType: System.Data.CommandType.StoredProcedure);
        }

        public void DeleteSessions(Guid vrpGuid)
        {
            vrcConnection.GetConnection().Execute("sp_sys_SessionsDelete", new { pr_guid = vrpGuid }, commandType: System.Data.CommandType.StoredProcedure);
        }

        public ClE_Session GetSession(Guid vrpGuid, int vrpUserId, int vrpProgramId)
        {
            // QueryFirstOrDefault maps columns to ClE_Session properties by name and returns null
            // when the procedure yields no row.
            return vrcConnection.GetConnection().QueryFirstOrDefault<ClE_Session>("sp_sys_SessionByGuidGet", new { pr_guid = vrpGuid, pr_userId = vrpUserId, pr_prId = vrpProgramId }, commandType: System.Data.CommandType.StoredProcedure);
        }

        public ClE_Session GetSession(int vrpUserId, string vrpComputer, int vrpProgramId)
        {
            return vrcConnection.GetConnection().QueryFirstOrDefault<ClE_Session>("sp_sys_SessionByMachineNameGet", new { pr_computer = vrpComputer, pr_userId = vrpUserId, pr_prId = vrpProgramId }, commandType: System.Data.CommandType.StoredProcedure);
        }

        public int GetActiveSessionsCount(int vrpProgramId)
        {
            // ExecuteScalar<int> reads the first column of the first row the procedure returns.
            return vrcConnection.GetConnection().ExecuteScalar<int>("sp_sys_ActiveSessionsCountGet", new { pr_prId = vrpProgramId }, commandType: System.Data.CommandType.StoredProcedure);
        }

        public Guid SaveSession(int vrpUserId, string vrpUserName, int vrpProgramId)
        {
            // The scalar is turned into a string and parsed, so the procedure may return either a
            // uniqueidentifier or its text. A null result becomes an empty string, and Guid.Parse
            // then throws FormatException.
            return Guid.Parse(Convert.ToString(vrcConnection.GetConnection().ExecuteScalar("sp_sys_SessionSave", new
            {
                pr_userId = vrpUserId,
                pr_userName = vrpUserName,
                pr_winUserName = Environment.UserName,
                pr_computer = Cl_WorkstationGetter.GetWorkstationName(),
                pr_prId = vrpProgramId
            }, commandType: System.Data.CommandType.StoredProcedure)));
        }
    }
}
