create table tb_sys_Session (
    se_guid uniqueidentifier not null primary key,
    se_us_id int,
    se_usname varchar(100),
    se_winusername varchar(255),
    se_machinename varchar(255),
    se_prid int,
    se_createddate datetime default getdate(),
    se_timestamp datetime default getdate()
)
GO
create table tb_sys_Blockade (
    bl_obid int,
    bl_obtype int,
    bl_prid int,
    bl_us_id int,
    bl_guid uniqueidentifier,
    bl_usname varchar(100),
    bl_winusername varchar(255),
    bl_machinename varchar(255),
    bl_createddate datetime default getdate(),
    bl_timestamp datetime default getdate()
)
GO
create procedure sp_sys_SessionSave @pr_userId int, @pr_userName varchar(100), @pr_winUserName varchar(255), @pr_computer varchar(255), @pr_prId int
as
    declare @guid uniqueidentifier = newid()
    insert into tb_sys_Session (se_guid, se_us_id, se_usname, se_winusername, se_machinename, se_prid)
    values (@guid, @pr_userId, @pr_userName, @pr_winUserName, @pr_computer, @pr_prId)
    select @guid
GO
create procedure sp_sys_SessionTimestampUpdate @pr_guid uniqueidentifier
as
    update tb_sys_Session set se_timestamp = getdate() where se_guid = @pr_guid
GO
create procedure sp_sys_SessionsDelete @pr_guid uniqueidentifier
as
    delete from tb_sys_Session where se_guid = @pr_guid
GO
create procedure sp_sys_SessionByGuidGet @pr_guid uniqueidentifier, @pr_userId int, @pr_prId int
as
    select se_guid as Guid, se_usname as UserName, se_createddate as Date, se_machinename as Computer
    from tb_sys_Session
    where se_guid = @pr_guid and se_us_id = @pr_userId and se_prid = @pr_prId
GO
create procedure sp_sys_SessionByMachineNameGet @pr_computer varchar(255), @pr_userId int, @pr_prId int
as
    select se_guid as Guid, se_usname as UserName, se_createddate as Date, se_machinename as Computer
    from tb_sys_Session
    where se_machinename = @pr_computer and se_us_id = @pr_userId and se_prid = @pr_prId
GO
create procedure sp_sys_ActiveSessionsCountGet @pr_prId int
as
    select count(*) from tb_sys_Session
    where se_prid = @pr_prId and datediff(minute, se_timestamp, getdate()) <= 5
GO
create procedure sp_sys_OldSessionsAndBlockadesDelete @pr_prId int, @pr_minutesOld int
as
    delete from tb_sys_Session where se_prid = @pr_prId and datediff(minute, se_timestamp, getdate()) > @pr_minutesOld
    delete from tb_sys_Blockade where bl_prid = @pr_prId and datediff(minute, bl_timestamp, getdate()) > @pr_minutesOld
GO
