/*
 * Checks the session and blockade managers against a live SQL Server, with both managers built on
 * one connection in the constructor. Each test writes rows under a random program id and often
 * under the next id too. It then checks that reads, refreshes, counts and deletions stay within
 * the right program, user, object or workstation. The count assertions depend on no other rows
 * existing under that id.
 */
using System;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Session.Manager;
using elmeTia.Utilities.Utilities;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    // Runs against the server that UTILITIES_CONNECTION names; tests/run starts the SQL Server stand-in for it.
    public class Cl_SessionTests
    {
        private readonly ClM_Session vrcSessions;
        private readonly ClM_Blockade vrcBlockades;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own id. Next excludes
        /// its upper bound, so the largest id is int.MaxValue - 1, and vrcProgramId + 1 still fits
        /// in an int.
        /// </summary>
        private readonly int vrcProgramId = new Random().Next(1000, int.MaxValue);

        public Cl_SessionTests()
        {
            // When the variable is unset, the tests use a local server on port 1433.
            Cl_Connection vrlConnection = new Cl_Connection(Environment.GetEnvironmentVariable("UTILITIES_CONNECTION")
                ?? "Data Source=127.0.0.1,1433;User ID=sa;Password=x;Encrypt=false");
            vrcSessions = new ClM_Session(vrlConnection);
            vrcBlockades = new ClM_Blockade(vrlConnection);
        }

        [Fact]
        public void SessionIsSavedReadRefreshedCountedAndDeleted()
        {
            Guid vrlGuid = vrcSessions.SaveSession(7, "Łukasz", vrcProgramId);
            // The read must match all three of guid, user and program.
            ClE_Session vrlSession = vrcSessions.GetSession(vrlGuid, 7, vrcProgramId);
            Assert.Equal("Łukasz", vrlSession.UserName);
            Assert.Equal(Cl_WorkstationGetter.GetWorkstationName(), vrlSession.Computer);
            // Looking the session up by user and workstation instead of guid must find the same
            // row.
            Assert.Equal(vrlGuid, vrcSessions.GetSession(7, Cl_WorkstationGetter.GetWorkstationName(), vrcProgramId).Guid);
            vrcSessions.UpdateTimestamp(vrlGuid);
            // The count is 1 because the fresh program id holds only this test's session.
            Assert.Equal(1, vrcSessions.GetActiveSessionsCount(vrcProgramId));
            vrcSessions.DeleteSessions(vrlGuid);
            Assert.Null(vrcSessions.GetSession(vrlGuid, 7, vrcProgramId));
            Assert.Equal(0, vrcSessions.GetActiveSessionsCount(vrcProgramId));
        }

        [Fact]
        public void AnotherProgramsOrUsersSessionsStayOut()
        {
            Guid vrlGuid = vrcSessions.SaveSession(7, "Łukasz", vrcProgramId);
            // This session under the next program id must not raise the count checked below.
            vrcSessions.SaveSession(7, "Łukasz", vrcProgramId + 1);
            Assert.Null(vrcSessions.GetSession(vrlGuid, 8, vrcProgramId));
            Assert.Null(vrcSessions.GetSession(vrlGuid, 7, vrcProgramId + 1));
            Assert.Null(vrcSessions.GetSession(8, Cl_WorkstationGetter.GetWorkstationName(), vrcProgramId));
            Assert.Equal(1, vrcSessions.GetActiveSessionsCount(vrcProgramId));
        }

        [Fact]
        public void OldSessionsAndBlockadesOfTheProgramAloneAreDeleted()
        {
            Guid vrlGuid = vrcSessions.SaveSession(7, "Łukasz", vrcProgramId);
            // The blockade takes the session's guid so that deleting old sessions can take it with
            // them.
            vrcBlockades.Block(vrlGuid, 10, 1, vrcProgramId, 7, "Łukasz");
            vrcSessions.SaveSession(7, "Łukasz", vrcProgramId + 1);
            vrcBlockades.Block(vrlGuid, 10, 1, vrcProgramId + 1, 7, "Łukasz");
            // An age limit of 5 keeps the session that was just saved.
            vrcSessions.DeleteOldSessionsAndBlockades(vrcProgramId, 5);
            Assert.Equal(1, vrcSessions.GetActiveSessionsCount(vrcProgramId));
            // A limit of -1 treats every session of the program as old, and its blockade goes with
            // it.
            vrcSessions.DeleteOldSessionsAndBlockades(vrcProgramId, -1);
            Assert.Equal(0, vrcSessions.GetActiveSessionsCount(vrcProgramId));
            Assert.Null(vrcBlockades.GetBlockade(10, 1, vrcProgramId));
            // Rows of the neighbouring program must survive the cleanup of vrcProgramId.
            Assert.Equal(1, vrcSessions.GetActiveSessionsCount(vrcProgramId + 1));
            Assert.NotNull(vrcBlockades.GetBlockade(10, 1, vrcProgramId + 1));
        }

        [Fact]
        public void ObjectIsBlockedReadRefreshedUnblockedAndDeleted()
        {
            // A blockade needs no saved session, so a fresh guid is enough here.
            Guid vrlGuid = Guid.NewGuid();
            vrcBlockades.Block(vrlGuid, 10, 1, vrcProgramId, 7, "Łukasz");
            ClE_Blockade vrlBlockade = vrcBlockades.GetBlockade(10, 1, vrcProgramId);
            Assert.Equal("Łukasz", vrlBlockade.UserName);
            Assert.Equal(7, vrlBlockade.UserId);
            Assert.Equal(vrlGuid, vrlBlockade.Guid);
            Assert.Equal(Cl_WorkstationGetter.GetWorkstationName(), vrlBlockade.MachineName);
            // The refresh must not remove the blockade, and Unblock then removes it by object key.
            vrcBlockades.UpdateTimestamp(10, 1, vrcProgramId, 7);
            vrcBlockades.Unblock(10, 1, vrcProgramId);
            Assert.Null(vrcBlockades.GetBlockade(10, 1, vrcProgramId));
            // The object is blocked again so that Delete can be shown to remove it by guid alone.
            vrcBlockades.Block(vrlGuid, 10, 1, vrcProgramId, 7, "Łukasz");
            vrcBlockades.Delete(vrlGuid);
            Assert.Null(vrcBlockades.GetBlockade(10, 1, vrcProgramId));
        }

        [Fact]
        public void BlockadeOfAnotherObjectIsNotReturned()
        {
            vrcBlockades.Block(Guid.NewGuid(), 10, 1, vrcProgramId, 7, "Łukasz");
            // Changing any single part of the key, such as the first number, the second number or
            // the program, must miss the blockade.
            Assert.Null(vrcBlockades.GetBlockade(11, 1, vrcProgramId));
            Assert.Null(vrcBlockades.GetBlockade(10, 2, vrcProgramId));
            Assert.Null(vrcBlockades.GetBlockade(10, 1, vrcProgramId + 1));
        }
    }
}
