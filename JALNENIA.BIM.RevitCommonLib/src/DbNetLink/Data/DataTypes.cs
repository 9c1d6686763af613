/*
 * Declares three enumerations whose members carry explicit integer values starting at zero.
 * DataProvider and DatabaseType share several member names, such as Advantage and SQLite, but not
 * their numbers: SQLite is 18 in one and 15 in the other. Converting between the two types
 * therefore has to go by name, because casting the underlying integer would select a different
 * member.
 */
namespace JALNENIA.BIM.RevitCommonLib.DbNetLink.Data
{
    public enum DataProvider
    {
        SqlClient = 0,
        SqlServerCE = 1,
        OracleClient = 2,
        Odbc = 3,
        OleDb = 4,
        Oracle = 5,
        Sybase = 6,
        MySql = 7,
        MyDirect = 8,
        Npgsql = 9,
        PostgreSqlDirect = 10,
        Firebird = 11,
        Pervasive = 12,
        DB2 = 13,
        VistaDB = 14,
        SybaseDataDirect = 15,
        InterSystemsCache = 16,
        Advantage = 17,
        SQLite = 18,
    }

    public enum DatabaseType
    {
        Access = 0,
        Access2007 = 1,
        Advantage = 2,
        dBASE = 3,
        DB2 = 4,
        Excel = 5,
        Excel2007 = 6,
        Firebird = 7,
        InterSystemsCache = 8,
        MySql = 9,
        Oracle = 10,
        Paradox = 11,
        Pervasive = 12,
        PostgreSql = 13,
        Progress = 14,
        SQLite = 15,
        SqlServer = 16,
        SqlServerCE = 17,
        Sybase = 18,
        TextFile = 19,
        VistaDB = 20,
        VisualFoxPro = 21,
        /// <summary>
        /// Unknown is 22, not zero, so an unassigned DatabaseType field holds Access.
        /// </summary>
        Unknown = 22,
    }

    public enum MetaDataType
    {
        /// <summary>
        /// Zero, so this is the value of a default MetaDataType.
        /// </summary>
        MetaDataCollections = 0,
        Columns = 1,
        Databases = 2,
        DataSourceInformation = 3,
        DataTypes = 4,
        ForeignKeys = 5,
        Functions = 6,
        IndexColumns = 7,
        Indexes = 8,
        PrimaryKeys = 9,
        Procedures = 10,
        ProcedureParameters = 11,
        Restrictions = 12,
        ReservedWords = 13,
        Tables = 14,
        Views = 15,
        ViewColumns = 16,
        UserDefinedTypes = 17,
        Users = 18,
        UserTables = 19,
        UserViews = 20,
    }
}
