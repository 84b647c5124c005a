-- mttShop 数据库（SQL Server）
create table UserInfo (
    Uid int identity(1,1) primary key,
    Mail nvarchar(100),
    UserName nvarchar(50),
    Mobile nvarchar(20),
    Sex nvarchar(4),
    Pic nvarchar(200),
    Upwd nvarchar(50),
    Isjifo bit default 0,
    money money default 0,
    Points int default 0,
    IsDet bit default 0,
    HeadFlag nvarchar(10)
);
create table BaseTable (
    BaseNo nvarchar(10),
    BaseType nvarchar(10),
    BaseMemo nvarchar(100)
);
create table webBase (
    webTitle nvarchar(200),
    IsQQ bit default 0,
    webKey nvarchar(500),
    webDescription nvarchar(500),
    webBottom ntext,
    webIcp nvarchar(100),
    IsJifo bit default 0,
    toMailFize ntext,
    forgetPwdFize ntext,
    IsMM bit default 0,
    toMessageMail nvarchar(100),
    FromEmailAddrdss nvarchar(100),
    FromEMailUserName nvarchar(100),
    FromEMailUserPsw nvarchar(100),
    EMailServerAddress nvarchar(100),
    MailServerPort nvarchar(10),
    TempName nvarchar(50),
    BuyNo nvarchar(50),
    IsWate bit default 0,
    webLogo nvarchar(200),
    IsAss bit default 0,
    webAnn ntext,
    proImgWidth int default 0,
    proImgHeight int default 0
);
create table System_Var (
    VarCode nvarchar(50),
    VarValue ntext
);
create table MenuInfo (
    Uid int identity(1,1) primary key,
    proId int default 0,
    MenuUrl nvarchar(200)
);
create table poster (
    AdDim nvarchar(50),
    imgUrl nvarchar(200),
    LinkUrl nvarchar(200)
);
create table System_Log (
    Uid int identity(1,1) primary key,
    LogContent nvarchar(500),
    LogFileName nvarchar(200),
    Logtype int,
    UserId int,
    UserName nvarchar(50),
    time datetime default getdate()
);
create table proInfo (
    Uid int identity(1,1) primary key,
    proTitle nvarchar(200),
    oldPrice money default 0,
    Hits int default 0,
    BrandAtt nvarchar(200)
);
create table UserPrice (
    ProId int,
    Price money
);
create table shopCart (
    Sid int identity(1,1) primary key,
    shopNo varchar(20),
    UserName nvarchar(50),
    UserId int,
    shopStatus int,
    ShopTime datetime default getdate()
);
create table detailCart (
    Uid int identity(1,1) primary key,
    ProId int,
    shopId int,
    buyPrice money,
    ProTitle nvarchar(200)
);
insert into webBase (webTitle, TempName) values ('mttShop网上商城', 'default');
