using System.Data.OracleClient;
using Npgsql;
using Xunit;

// Every test fills the same stand-in database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// Puts the tests' orders into the stand-in database (started by stubs/intexdb) and joins the
    /// data class to it as AB55PR.SetUp does.
    /// </summary>
    static class TestDatabase
    {
        public const string Connection = "Host=127.0.0.1;Username=intex;Password=intex;Database=intex";

        // Chinese text as the database gives it: its GB2312 (EUC_CN) bytes read as Latin-1.
        static string Gb(string text)
        {
            return "convert_from(convert_to('" + text + "', 'EUC_CN'), 'LATIN1')";
        }

        // Order PR-12-1 is open; PR-13-1 is closed and KA-14-1 is no PR order.
        public static void Fill()
        {
            Run("TRUNCATE ABPOS, LIEFDAT, ABAUFM, WASTAMM, HRSTAMM, WBBST, BABEW, BABST, ABFOLGE, TXTIND;"
              + "INSERT INTO ABPOS VALUES"
              + " ('00','PR','000012','001','PR','N','S1','ART1','1','RED','20261201','20261220',150000,2,'U1'),"
              + " ('00','PR','000013','001','PR','J','S1','ART1','1','RED','20261201','20261220',150000,2,'U1'),"
              + " ('00','KA','000014','001','KA','N','S1','ART1','1','RED','20261201','20261220',150000,2,'U1');"
              + "INSERT INTO LIEFDAT VALUES ('00','S1'," + Gb("华纺") + ");"
              + "INSERT INTO ABAUFM VALUES ('00','PR','000012','001','0001','DI','000020','003'),"
              + " ('00','PR','000012','001','0002','DI','000021','003'),"
              + " ('00','PR','000013','001','0001','DI','000022','003'),"
              + " ('00','KA','000014','001','0001','DI','000023','003');"
              + "INSERT INTO WASTAMM VALUES ('00','ART1','1',1000000,1600,210,12050,8000,40);"
              + "INSERT INTO HRSTAMM VALUES ('00','U1'," + Gb("张三") + ");"
              + "INSERT INTO WBBST VALUES ('00','PR','000012','001','P001',52500), ('00','PR','000012','001','P002',48000);"
              + "INSERT INTO BABEW VALUES ('00','KB','000012','61',5000,'PR','000012','001'),"
              + " ('00','KB','000013','61',4500,'PR','000012','001'), ('00','KB','000014','62',3000,'PR','000012','001');"
              + "INSERT INTO BABST VALUES ('00','KB','000012','B1'), ('00','KB','000013','B2'), ('00','KB','000014','B3');"
              + "INSERT INTO ABFOLGE VALUES ('PR','000012','001','N','WM','000005','001');"
              + "INSERT INTO TXTIND VALUES ('ABP','PR000012001',2," + Gb("第二行") + "), ('ABP','PR000012001',1," + Gb("第一行") + ");");
        }

        static void Run(string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(Connection))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        // The data class as AB55PR.SetUp joins it.
        public static AB55PRData NewData(string connection = Connection)
        {
            AB55PRData m_Data = new AB55PRData();
            m_Data.OracleDB = new OracleConnection();
            m_Data.proxy = new IntexReptServBLClient(connection);
            return m_Data;
        }
    }
}
