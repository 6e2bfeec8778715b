/*
 * Records locks on objects in tb_sys_Blockade, each keyed by object id, object type and program
 * id. Block inserts a row tagged with a guid, user and machine, and UpdateTimestamp refreshes it.
 * GetBlockade reports the holder only while bl_timestamp is recent, and Unblock and Delete remove
 * rows. Each method runs one parameterised command on the injected connection and disposes only
 * the command. Block inserts without checking for a live lock, so that decision rests with the
 * caller's earlier GetBlockade result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Session.Manager
{
    public class ClM_Blockade
    {
        /// <summary>
        /// This class never opens or disposes the connection it supplies.
        /// </summary>
        private readonly Cl_Connection vrcConnection;

        public ClM_Blockade(Cl_Connection vrpConnection)
        {
            vrcConnection = vrpConnection;
        }

        public void Unblock(int vrpObjectId, int vrpObjectType, int vrpProgramId)
        {
            using (var vrlCommand = vrcConnection.GetConnection().CreateCommand())
            {
                // Removes every lock row for the object in this program, whichever user or guid
                // holds it; matching no row is not an error.
                vrlCommand.CommandText = @"delete from tb_sys_Blockade
                                            where bl_obid = @bl_obid
                                              and bl_obtype = @bl_obtype
                                              and bl_prid = @bl_prid";
                vrlCommand.Parameters.Add("@bl_obid", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_prid", SqlDbType.Int);
                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;
                vrlCommand.ExecuteNonQuery();
            }
        }

        public void Block(Guid vrpGuid, int vrpObjectId, int vrpObjectType, int vrpProgramId, int vrpUserId, string vrpUserName)
        {
            using (var vrlCommand = vrcConnection.GetConnection().CreateCommand())
            {
                // GetBlockade filters on bl_timestamp and reads bl_createddate, neither of which
                // this insert supplies.
                vrlCommand.CommandText = @"insert into tb_sys_Blockade (bl_obid, bl_obtype, bl_guid, bl_us_id, bl_usname, bl_winusername
                                          , bl_machinename, bl_prid) values (@bl_obid, @bl_obtype, @bl_guid, @bl_us_id, @bl_usname, @bl_winusername
                                          , @bl_machinename, @bl_prid)";
                vrlCommand.Parameters.Add("@bl_obid", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_guid", SqlDbType.UniqueIdentifier);
                vrlCommand.Parameters.Add("@bl_us_id", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_usname", SqlDbType.VarChar, 100);
                vrlCommand.Parameters.Add("@bl_winusername", SqlDbType.VarChar, 255);
                vrlCommand.Parameters.Add("@bl_machinename", SqlDbType.VarChar, 255);
                vrlCommand.Parameters.Add("@bl_prid", SqlDbType.Int);
                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_guid"].Value = vrpGuid;
                vrlCommand.Parameters["@bl_us_id"].Value = vrpUserId;
                vrlCommand.Parameters["@bl_usname"].Value = vrpUserName;
                // The Windows account and workstation name come from the running process, not the
                // arguments, matching what ClM_Session.SaveSession records.
                vrlCommand.Parameters["@bl_winusername"].Value = Environment.UserName;
                vrlCommand.Parameters["@bl_machinename"].Value = Cl_WorkstationGetter.GetWorkstationName();
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;
                vrlCommand.ExecuteNonQuery();
            }
        }

        public void Delete(Guid vrpGuid)
        {
             using (var vrlCommand = vrcConnection.GetConnection().CreateCommand())
            {
                 // Drops every lock row carrying this guid, across all objects and programs.
                 vrlCommand.CommandText = @"delete from tb_sys_Blockade
                                            where bl_guid = @bl_guid";
                vrlCommand.Parameters.Add("@bl_guid", SqlDbType.UniqueIdentifier);
                vrlCommand.Parameters["@bl_guid"].Value = vrpGuid;
                 vrlCommand.ExecuteNonQuery();
             }
        }

        public void UpdateTimestamp(int vrpObjectId, int vrpObjectType, int vrpProgramId, int vrpUserId)
        {
            using (var vrlCommand = vrcConnection.GetConnection().CreateCommand())
            {
                // Refreshes bl_timestamp to server time only on the row held by the given user,
                // keeping GetBlockade's window open. Another user's lock on the same object is
                // left untouched, and no match raises no error.
                vrlCommand.CommandText = @"update tb_sys_Blockade set bl_timestamp = getdate()
                                            where bl_obid = @bl_obid
                                              and bl_obtype = @bl_obtype
                                              and bl_us_id = @bl_us_id
                                              and bl_prid = @bl_prid";
                vrlCommand.Parameters.Add("@bl_obid", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_us_id", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_prid", SqlDbType.Int);
                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_us_id"].Value = vrpUserId;
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;
                vrlCommand.ExecuteNonQuery();
            }
        }

        public ClE_Blockade GetBlockade(int vrpObjectId, int vrpObjectType, int vrpProgramId)
        {
            ClE_Blockade vrlBlockade = null;
            using (var vrlCommand = vrcConnection.GetConnection().CreateCommand())
            {
                // datediff counts minute boundaries crossed, so a row stamped 10:00:59 still
                // counts at 10:05:30 (5) but not at 10:06:00 (6). The live window is therefore
                // five to six minutes, and older rows are ignored but not deleted.
                vrlCommand.CommandText = @"select * from tb_sys_Blockade
                                            where bl_obid = @bl_obid
                                              and bl_obtype = @bl_obtype
                                              and datediff(minute, bl_timestamp, getdate()) <= 5
                                              and bl_prid = @bl_prid";
                vrlCommand.Parameters.Add("@bl_obid", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_obtype", SqlDbType.Int);
                vrlCommand.Parameters.Add("@bl_prid", SqlDbType.Int);
                vrlCommand.Parameters["@bl_obid"].Value = vrpObjectId;
                vrlCommand.Parameters["@bl_obtype"].Value = vrpObjectType;
                vrlCommand.Parameters["@bl_prid"].Value = vrpProgramId;
                using (var vrlReader = vrlCommand.ExecuteReader())
                    if (vrlReader.Read())
                    {
                        vrlBlockade = new ClE_Blockade();
                        // A null column leaves its property at the default, such as UserId 0 or
                        // DateTime.MinValue.
                        if (vrlReader["bl_us_id"] != DBNull.Value)
                            vrlBlockade.UserId = Convert.ToInt32(vrlReader["bl_us_id"]);
                        if (vrlReader["bl_createddate"] != DBNull.Value)
                            vrlBlockade.Date = Convert.ToDateTime(vrlReader["bl_createddate"]);
                        if (vrlReader["bl_machinename"] != DBNull.Value)
                            vrlBlockade.MachineName = Convert.ToString(vrlReader["bl_machinename"]);
                        if (vrlReader["bl_usname"] != DBNull.Value)
                            vrlBlockade.UserName = Convert.ToString(vrlReader["bl_usname"]);
                        if (vrlReader["bl_guid"] != DBNull.Value)
                            vrlBlockade.Guid = Guid.Parse(Convert.ToString(vrlReader["bl_guid"]));
                    }
            }
            // Null when no row matched within the time window.
            return vrlBlockade;
        }
    }
}
