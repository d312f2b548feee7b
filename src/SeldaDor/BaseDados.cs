/*
 * Opens, upgrades and queries the application's Firebird database through one static connection
 * that every method shares. LoadConfig reads the basedados.* settings once and picks the engine
 * mode, server and file. Abre then connects; for a local database it may first rebuild the file
 * with a gbak backup and restore. It refuses databases stamped by a newer schema version, replays
 * every upgrade step while swallowing the failures of steps already applied, and stamps VERSAO.
 * All query overloads end in two core methods that report errors through gravaLog. backup and the
 * critical-section helpers work alongside Abre: backup handles files directly, and the helpers
 * serialize clients of a remote database through GEN_MUTEX.
 */
using System;

using System.Windows.Forms;
using System.Diagnostics;

// Serial port timeout
using System.Threading;

// Database
using FirebirdSql.Data.FirebirdClient;
using System.Data;

using System.IO;

namespace SeldaDor
{
    internal static class BaseDados
    {
        /// <summary>
        /// The single connection used by every query method. It stays null until the first
        /// ConectaBaseDados call and is nulled again only while Abre's gbak rebuild swaps the file.
        /// Both core query paths treat a null or closed value as no database rather than as an
        /// error.
        /// </summary>
        static FbConnection conn = null;

        /// <summary>
        /// Schema version this build writes to VERSAO. Abre refuses a database whose newest VERSAO
        /// row is larger, and appends this value when the newest row is smaller or absent. For
        /// example, a database stamped 40004 is upgraded and gets a new 50000 row, while one
        /// stamped 60000 is rejected.
        /// </summary>
        private const int s_Versao = 50000;
        /// <summary>
        /// Guards only gravaLog, so threads of this process append to the daily log file one at a
        /// time.
        /// </summary>
        private static object s_Lock = new Object();

        // EnterCriticalSection / LeaveCriticalSection.
        //   Uses generator GEN_MUTEX, which starts at 0.

        // EnterCriticalSection is only called when USUARIOS or DIGITAIS are
        //   modified, so that only one client at a time can modify them.

        // GEN_MUTEX is increment by EnterCriticalSection, and will only
        //   succeed if it would result in 1, which means only one client is
        //   accessing these tables. This is guaranteed to be atomic by code in
        //   firebird (http://www.firebirdfaq.org/faq379/).

        // LeaveCriticalSection should always be after an EnterCriticalSection,
        //   it simply sets GEN_MUTEX back to 0.

        private static FbServerType m_ServerType = FbServerType.Embedded;
        /// <summary>
        /// Set only when the database is neither default nor local; while it stays null,
        /// ConectaBaseDados sets no DataSource.
        /// </summary>
        private static string m_Server = null;
        /// <summary>
        /// Used as the connection's Database and, in Abre's rebuild path, as the file that is
        /// copied, deleted and replaced, so for a local database it must name a file this process
        /// can copy and delete.
        /// </summary>
        private static string m_DatabasePath = null;

        /// <summary>
        /// Runs on every open, outside any try. It moves the domain behind EQUIPAMENTOS.NOME to
        /// character set id 0 (NONE, the same set the connection string requests) by editing the
        /// system table directly. The last condition turns it into a no-op once it has been
        /// applied.
        /// </summary>
        private static string upd24 =
            "update rdb$fields " +
            "set rdb$character_set_id = 0 " +
            "where " +
            "  rdb$field_name = (" +
            "    select rf.rdb$field_source from rdb$relation_fields rf " +
            "    where (rf.rdb$field_name = 'NOME') " +
            "    and (rf.rdb$relation_name = 'EQUIPAMENTOS')" +
            "  ) " +
            "and rdb$character_set_id<>0"
            ;

        /// <summary>
        /// Writes 7000 as both the character length and the byte length of the domain behind
        /// DIGITAIS.DIGITAL, directly in the system table. Abre runs it only inside the local
        /// rebuild branch, just before gbak takes its backup.
        /// </summary>
        private static string upd27_revert =
            "update rdb$fields " +
            "set " +
            "  rdb$character_LENGTH = 7000, rdb$FIELD_LENGTH = 7000 " +
            "where rdb$field_name = (" +
            "  select rf.rdb$field_source from rdb$relation_fields rf " +
            "  where " +
            "  (rf.rdb$field_name = 'DIGITAL') " +
            "  and (rf.rdb$relation_name = 'DIGITAIS'))"
            ;

        // Ligação TCP
        private static string upd30a = "alter table EQUIPAMENTOS add PORTA_TCP INTEGER DEFAULT 4370;";
        /// <summary>
        /// Shares a try with upd30a in Abre, so it runs only on the open where that ALTER succeeds.
        /// On later opens the ALTER fails first, and this update and the rest of the block are
        /// skipped.
        /// </summary>
        private static string upd30b = "update EQUIPAMENTOS set PORTA_TCP = 4370;";

        // CX-700
        private static string upd30c =
            "insert into MODELOS (CODIGO, NOME) values (7, 'CX-700');";

        // Relógio de ponto eletrônico (AFD)
        // Modelos ACESSO A DISTÂNCIA (ID-618 e ID-6000)
        private static string upd30d =
            "insert into MODELOS (CODIGO, NOME) values (8, 'ID-618');";
        private static string upd30e =
            "insert into MODELOS (CODIGO, NOME) values (9, 'ID-6000');";
        private static string upd30f =
            "insert into MODELOS (CODIGO, NOME) values (10, 'ID-8000');";
        // Coluna para indicar se na coleta foi configurado para coletar
        // automaticamente.
        private static string upd30g = "alter table COLETAS add TEMPO_COLETA_AUTO INTEGER DEFAULT 0;";
        private static string upd30h = "update COLETAS set TEMPO_COLETA_AUTO = 0;";

        /// <summary>
        /// Runs in the same try block as upd30j, so existing rows are marked 1 only on the open
        /// that creates the column.
        /// </summary>
        private static string upd30i = "alter table APONTAMENTOS add GERADO_ARQUIVO INTEGER DEFAULT 0;";
        // Apontamentos gerados antes da versão 3.0 já devem ser considerados
        // como gerados no arquivo AFD.
        private static string upd30j = "update APONTAMENTOS set GERADO_ARQUIVO = 1;";

        // Apontamentos fora de horário configurado (AFD)
        private static string upd34a = "update COLETAS set TEMPO_COLETA_AUTO = 0 where TEMPO_COLETA_AUTO is null;";
        /// <summary>
        /// upd34a contains no DDL and comes first, so it succeeds on every open. Once the column
        /// exists, the block stops here and upd34c is not run again.
        /// </summary>
        private static string upd34b = "alter table COLETAS add REGISTROS_FORA_HORARIO INTEGER DEFAULT 0;";
        private static string upd34c = "update COLETAS set REGISTROS_FORA_HORARIO = 0;";

        // Usuários ADM e Operador de Telefone (Senha PIN / CALLER-ID)
        private static string upd35a = "create table SMS (CODIGO INTEGER, DESCRICAO VARCHAR(20));";
        private static string upd35b = "alter table SMS ADD PRIMARY KEY (CODIGO);";
        private static string upd35c = "create table SMS_USER (CODIGO_SMS INTEGER, USER_ID INTEGER);";
        private static string upd35d = "alter table SMS_USER  ADD PRIMARY KEY (CODIGO_SMS, USER_ID);";
        /// <summary>
        /// Sits behind the CREATE TABLE statements in the same try, so once SMS exists this insert
        /// is skipped. MODELOS is rebuilt every open by upd396a anyway.
        /// </summary>
        private static string upd35e = "insert into MODELOS (CODIGO, NOME) values (11, 'ID-Color');";

        // Painel - ID-Prox
        private static string upd36 =
            "insert into MODELOS (CODIGO, NOME) values (12, 'ID-Prox');";

        // Usuários com cartão RFID
        private static string upd37a = "alter table USUARIOS add CARTAO VARCHAR(10);";
        /// <summary>
        /// Sets every existing card to an empty string instead of NULL. This and upd37c run only on
        /// the open where upd37a has just added the column.
        /// </summary>
        private static string upd37b = "update USUARIOS SET CARTAO ='';";
        private static string upd37c = "alter table TEMPUSER add CARTAO VARCHAR(10);";

        // RS-485
        private static string upd38a =
            "alter table EQUIPAMENTOS add EQUIP_RS485 INTEGER DEFAULT 0;";
        private static string upd38b =
            "update EQUIPAMENTOS set EQUIP_RS485 = 0;";

        // Departamentos
        private static string upd38c =
            "ALTER TABLE USUARIOS ADD DEPARTAMENTOID Integer DEFAULT 0;";
        private static string upd38d =
            "update USUARIOS set DEPARTAMENTOID = 0;";
        private static string upd38e =
            "CREATE TABLE DEPARTAMENTOS(CODDEP integer not null primary key, " +
            "nome varchar(100), descricao varchar(100), formato varchar(250), destino varchar(250));";
        /// <summary>
        /// Inserts the code 0 row that the DEFAULT 0 of USUARIOS.DEPARTAMENTOID refers to. It runs
        /// before upd38h creates the BEFORE INSERT trigger; once that trigger exists, every insert
        /// gets CODDEP from the generator whatever value is supplied.
        /// </summary>
        private static string upd38f =
            "insert into departamentos(coddep,nome,descricao) values('0','PADRAO','DESCRICAO');";
        /// <summary>
        /// Abre gives the generator and the trigger separate tries, so either can still be created
        /// when the other already exists.
        /// </summary>
        private static string upd38g = "CREATE GENERATOR GEN_DEPARTAMENTOS_ID;";
        private static string upd38h =
            "CREATE TRIGGER DEPARTAMENTOS_BI FOR DEPARTAMENTOS ACTIVE BEFORE INSERT " +
            "AS BEGIN NEW.CODDEP = GEN_ID(GEN_DEPARTAMENTOS_ID, 1); END;";

        // Adds APPEND column to departamentos table
        private static string upd391a =
            "ALTER TABLE DEPARTAMENTOS ADD APPEND SMALLINT DEFAULT 1;";
        /// <summary>
        /// Back-fills only rows whose APPEND is NULL, so rows already set keep their value.
        /// </summary>
        private static string upd391b =
            "UPDATE DEPARTAMENTOS SET APPEND=1 WHERE APPEND IS NULL;";

        // Gerenciadores
        private static string upd392a =
            "CREATE TABLE MANAGERS(" +
            "CODIGO INTEGER NOT NULL, " +
            "USERNAME VARCHAR(64), " +
            "PASSWD CHAR(64), " +
            "PRIVILEGE INTEGER, " +
            "PRIV_CONFIRM CHAR(64), " +
            "RND CHAR(8)" +
            ");";
        private static string upd392b = "CREATE GENERATOR GEN_MANAGERS_COD;";
        /// <summary>
        /// Unlike the LOG and SLOG triggers, this one overwrites CODIGO on every insert, even when
        /// a value is supplied.
        /// </summary>
        private static string upd392c =
            "CREATE TRIGGER MANAGERS_BI FOR MANAGERS ACTIVE BEFORE INSERT AS BEGIN NEW.CODIGO = GEN_ID(GEN_MANAGERS_COD, 1); END;";

        // Log de acessos
        private static string upd392d =
            "CREATE TABLE LOG(" +
            "DATA TIMESTAMP, " +
            "HOSTNAME VARCHAR(64), " +
            "IP VARCHAR(15), " +
            "USERNAME VARCHAR(64), " +
            "OP INTEGER NOT NULL, " +
            "DESCRI VARCHAR(255)" +
            ");";

        // Exclusão mútua (mutex)
        private static string upd392e = "CREATE GENERATOR GEN_MUTEX;";
        /// <summary>
        /// Starts the generator at 0, the free state EnterCriticalSection expects. It shares a try
        /// with upd392e, so it runs only on the open that creates the generator and never resets a
        /// mutex already in use.
        /// </summary>
        private static string upd392f = "SET GENERATOR GEN_MUTEX TO 0;";

        // Aumentado tamanho do campo de cartão no banco de dados do computador
        // para comportar cadastro pela biometria facial.
        private static string upd395b = "ALTER TABLE USUARIOS ALTER CARTAO TYPE Varchar(16);";

        /// <summary>
        /// Set once by LoadConfig and never cleared, so backup and Abre read the configuration only
        /// on their first call in the process; later configuration changes are not seen.
        /// </summary>
        private static bool m_IsInitialized = false;
        /// <summary>
        /// True for the embedded engine, which covers the default database and any non-remote path.
        /// It turns off connection pooling, enables the gbak format check in Abre and makes the
        /// critical-section calls return immediately.
        /// </summary>
        private static bool m_IsDBLocal = true;
        /// <summary>
        /// True only for the built-in briledex.fdb; backup touches files only in that case.
        /// </summary>
        private static bool m_IsDBDefault = true;

        public static bool IsDBLocal { get { return m_IsDBLocal; } }
        public static bool IsDBDefault { get { return m_IsDBDefault; } }

        // Nomes de modelos que devem ser conhecidos pelo banco de dados.
        private static string[] upd396a = new string[] {
            // Zera tudo para retirar "unknown device type" que deixa o Gerente mais lerdo
            "DELETE FROM MODELOS",

            // id-100 pro/isola
            "INSERT INTO MODELOS(CODIGO,NOME) values (1,'ID-100');",
            // id-200
            "INSERT INTO MODELOS(CODIGO,NOME) values (2,'ID-200');",
            // id-628, id-627, id-616
            "INSERT INTO MODELOS(CODIGO,NOME) values (3,'ID-628');",
            // id-1000
            "INSERT INTO MODELOS(CODIGO,NOME) values (4,'ID-1000');",
            // id-5000
            "INSERT INTO MODELOS(CODIGO,NOME) values (5,'ID-5000');",
            // cx-4000
            "INSERT INTO MODELOS(CODIGO,NOME) values (6,'CX-4000');",
            // cx-700
            "INSERT INTO MODELOS(CODIGO,NOME) values (7,'CX-700');",
            // id-618
            "INSERT INTO MODELOS(CODIGO,NOME) values (8,'ID-618');",
            // id-6000
            "INSERT INTO MODELOS(CODIGO,NOME) values (9,'ID-6000');",
            // id-8000
            "INSERT INTO MODELOS(CODIGO,NOME) values (10,'ID-8000');",
            // id-color
            "INSERT INTO MODELOS(CODIGO,NOME) values (11,'ID-Color');",
            // id-prox
            "INSERT INTO MODELOS(CODIGO,NOME) values (12,'ID-Prox');",
            // cx-900
            "INSERT INTO MODELOS(CODIGO,NOME) values (13,'CX-900');",
            // id-629
            "INSERT INTO MODELOS(CODIGO,NOME) values (14,'ID-629');",
            // id-619 (ready para ida para producao)
            "INSERT INTO MODELOS(CODIGO,NOME) values (15,'ID-619');",
            // cx-4000 color
            "INSERT INTO MODELOS(CODIGO,NOME) values (16,'CX-4000 Color');",
            // cx-prox
            "INSERT INTO MODELOS(CODIGO,NOME) values (17,'CX-Prox');",
            // id-628 color
            "INSERT INTO MODELOS(CODIGO,NOME) values (18,'ID-628 Color');",
            // id-629 color
            "INSERT INTO MODELOS(CODIGO,NOME) values (19,'ID-629 Color');"
        };

        // Nomes grandes e novo campo para indicar se tem porta serial RS-485-2
        private static string[][] upd397a = new string[][] {
            new string[] {
                // Campo de tamanho fixo
                "ALTER TABLE MODELOS ADD COMM SMALLINT;",
                // Modelos que só tem serial
                "UPDATE MODELOS SET COMM=7 WHERE CODIGO IN (1,2,3,4,5,7,9,10,11,13,18);",
                // Modelos que tem serial, tcp, usb
                "UPDATE MODELOS SET COMM=15 WHERE CODIGO IN (6,11,12,14,17,19);",
                // Modelos sem seriais, com apenas tcp e usb
                "UPDATE MODELOS SET COMM=6 WHERE CODIGO IN (8);",
                // Modelos com tcp, usb e rs-485
                "UPDATE MODELOS SET COMM=14 WHERE CODIGO IN (15);"
            },
            new string[] {
                // Criando indexador e generator
                "ALTER TABLE LOG ADD COD Integer;",
                "CREATE GENERATOR GEN_LOG_COD;",
                // Criando Trigger para o novo index do log
                "CREATE TRIGGER LOG_BI FOR LOG ACTIVE BEFORE INSERT AS BEGIN IF (NEW.COD IS NULL) THEN BEGIN NEW.COD = GEN_ID(GEN_LOG_COD, 1); END END;",
                // Transformar os registros de log em novos registros
                "INSERT INTO LOG (DATA,HOSTNAME,IP,USERNAME,OP,DESCRI) SELECT DATA,HOSTNAME,IP,USERNAME,OP,DESCRI FROM LOG WHERE COD IS NULL ORDER BY DATA ASC",
                "DELETE FROM LOG WHERE COD IS NULL;"
            },
            new string[] {
                "ALTER TABLE USUARIOS ADD RG VARCHAR(9),ADD CPF VARCHAR(11),ADD TELEFONE Varchar(50),ADD EMAIL Varchar(200),ADD BIRTH TIMESTAMP,ADD FOTO VARCHAR(32765);"
            },
            new string[] {
                "CREATE TABLE SLOG(COD Integer NOT NULL PRIMARY KEY,EQUIPAMENTO Integer,TMACH Integer,SENROLL Integer,SMACH Integer,GENROLL Integer,GMACH Integer,OP Integer,BACKNUM Integer,DATA Timestamp);",
                // Criando indexador e generator
                "CREATE GENERATOR GEN_SLOG_COD;",
                // Criando Trigger para o novo index do log
                "CREATE TRIGGER SLOG_BI FOR SLOG ACTIVE BEFORE INSERT AS BEGIN IF (NEW.COD IS NULL) THEN BEGIN NEW.COD = GEN_ID(GEN_SLOG_COD, 1); END END;",
            },
            new string[] {
                // Campo VARCHAR para log com descricoes grandes...
                "ALTER TABLE LOG ALTER DESCRI TYPE VARCHAR(511);",
            },
            new string[] {
                // Col para indicar REP
                "ALTER TABLE MODELOS ADD COMM_MODE SMALLINT;",
                "UPDATE MODELOS SET COMM_MODE=0 WHERE CODIGO NOT IN (11,16,18,19);",
                // REP
                "UPDATE MODELOS SET COMM_MODE=1 WHERE CODIGO IN (11,16);",
                "UPDATE MODELOS SET COMM_MODE=2 WHERE CODIGO IN (18,19);",
            },
            new string[] {
                // Ajustes: modelo que usa RS-485 e não tem cap automatica
                "UPDATE MODELOS SET COMM=15 WHERE CODIGO=16;",
            },
        };

        // Inova compatibilidade... algo mais profundo será necessário para REP sobre REP mas
        // não é o caso no momento...
        private static string[][] upd3980a = new string[][] {
            new string[] {
                
                //Adicionando tabela de controle de versão...
                "CREATE TABLE VERSAO(ID INTEGER NOT NULL PRIMARY KEY, VER INTEGER NOT NULL, DATA TIMESTAMP);",
                // Criando generator + trigger para controle de id na tabela versão...
                "CREATE GENERATOR GEN_VERSAO_ID;",
                "CREATE TRIGGER VERSAO_BI FOR VERSAO ACTIVE BEFORE INSERT AS BEGIN IF (NEW.ID IS NULL) THEN BEGIN NEW.ID = GEN_ID(GEN_VERSAO_ID, 1); END END;",
            },
            new string[] {
                "ALTER TABLE USUARIOS ALTER NOMECURTO TYPE VARCHAR(52);",
                "UPDATE USUARIOS SET NOMECURTO=SUBSTRING(NOMECOMP FROM 1 FOR 52) WHERE NOMECURTO IS NULL OR NOMECURTO='';",
                "ALTER TABLE USUARIOS DROP NOMECOMP,ALTER NOMECURTO TO NOME,ADD PIS Char(12);",
                "ALTER TABLE TEMPUSER ALTER NOMECURTO TYPE VARCHAR(52),ALTER NOMECURTO TO NOME,ADD PIS Char(12);"
            },
            new string[] {
                // Adiciona pid facial
                "DELETE FROM MODELOS WHERE CODIGO>19;",
                "INSERT INTO MODELOS(CODIGO,NOME) values (20,'REP ID-BIO v1');",
                "INSERT INTO MODELOS(CODIGO,NOME) values (21,'REP ID-BIO v2');",
                // Comm e Comm mode (TCP e http)
                "UPDATE MODELOS SET COMM=7,COMM_MODE=10 WHERE CODIGO IN (20,21);"
            },
            new string[] {
                // Ignorados
                "ALTER TABLE MODELOS ADD SHOWN SMALLINT DEFAULT 1 NOT NULL;",
            },
            new string[] {
                // Zerando modelos "ignorados"
                "UPDATE MODELOS SET SHOWN=0 WHERE CODIGO<20;",
            },
            new string[] {
                // AFD
                "ALTER TABLE APONTAMENTOS DROP TIPO,DROP USUARIO;",
                "DELETE FROM APONTAMENTOS;",
                "SET GENERATOR APONTAMENTOS_CODIGO_GEN TO 0;",
                "ALTER TABLE APONTAMENTOS ADD NSR INT NOT NULL,ADD TIPO_REG SMALLINT NOT NULL,ADD CAMPO_1 VARCHAR(12),ADD CAMPO_2 VARCHAR(14),ADD CAMPO_3 VARCHAR(52),ADD CAMPO_4 VARCHAR(150),ADD CAMPO_5 VARCHAR(100);"
            },
            new string[] {
                "ALTER TABLE EQUIPAMENTOS ADD SERIALNUM CHAR(17) UNIQUE;",
            },
            new string[] {
                // Colunas para campos proprios no TXT
               "ALTER TABLE EQUIPAMENTOS ADD TIPO_DOC VARCHAR(4),ADD DOC VARCHAR(14),ADD CEI VARCHAR(12),ADD RAZ_SOC VARCHAR(150),ADD LOCAL VARCHAR(100),ADD NXT_CALLIN TIMESTAMP;",
                "UPDATE EQUIPAMENTOS SET NXT_CALLIN='NOW' WHERE NXT_CALLIN IS NULL;"
            },
            new string[] {
                // Colunas p/ gerenciar o especial
                "ALTER TABLE EQUIPAMENTOS ADD TXT_SPECIAL SMALLINT DEFAULT 0 NOT NULL,ADD TXT_DESTINO VARCHAR(256),ADD TXT_LAYOUT VARCHAR(256);"
            },
            new string[] {
                "CREATE INDEX IDX_USUARIOS_PIS ON USUARIOS(PIS)"
            },
        };

        /// <summary>
        /// Applied as a single step. The LAST_NSR column add comes first, so on a database that
        /// already has it the rename, copy and drop sequence for SENHA is skipped rather than run
        /// again. On the first run, a 7-character SENHA_INT value keeps its first 5 characters in
        /// the new SENHA.
        /// </summary>
        private static string[][] upd40004a = new string[][] {
            new string[] {
                // Comm de Relógios com REP
                "ALTER TABLE EQUIPAMENTOS ADD LAST_NSR INTEGER DEFAULT 0 NOT NULL;",
                // Senhas menores
                "ALTER TABLE USUARIOS ALTER SENHA TO SENHA_INT;",
                "ALTER TABLE USUARIOS ADD SENHA VARCHAR(5) DEFAULT NULL;",
                "UPDATE USUARIOS SET SENHA=SUBSTRING(SENHA_INT FROM 1 FOR 5) WHERE SENHA_INT IS NOT NULL;",
                "ALTER TABLE USUARIOS DROP SENHA_INT;",
                "ALTER TABLE TEMPUSER DROP SENHA;",
                "ALTER TABLE TEMPUSER ADD SENHA VARCHAR(5) DEFAULT NULL;"
            },
        };

        /// <summary>
        /// Each inner array is one step, and in most steps the first statement is DDL that fails
        /// once applied, which skips the rest of that step. The DELETE FROM DIGITAIS step, for
        /// example, runs only on the open that adds IMAGEM1. The model-insert step contains no DDL;
        /// because upd396a empties MODELOS on every open, these rows are written again each time.
        /// </summary>
        private static string[][] upd50000a = new string[][] {
            new string[] {
                // Novos modelos iDX
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (22,'REP iDX Mult',9,20);",
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (23,'REP iDX Bio' ,9,20);",
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (24,'REP iDX Card',9,20);",
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (25,'REP iDClass' ,9,20);",
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (26,'iDClass 373' ,9,20);"
            },
            new string[] {
                // Re-ignorados
                "UPDATE MODELOS SET SHOWN=0 WHERE CODIGO<22;",
            },
             new string[] {
                // USBPort de REP (comuniação padronizada com 1818)
                "ALTER TABLE EQUIPAMENTOS ALTER PORTA_TCP SET DEFAULT 1818;",
                "ALTER TABLE TMPUSERDIG ALTER DIGITAL TYPE VARCHAR(7000);",
                "ALTER TABLE DIGITAIS ALTER DIGITAL TYPE VARCHAR(7000);",
            },
            new string[] {
                // Removido cartão acura
                "ALTER TABLE USUARIOS DROP CARTAO_ACURA;",
            },
            new string[] {
                "ALTER TABLE USUARIOS DROP CONSTRAINT INTEG_94;",
            },
            new string[] {
                "ALTER TABLE TEMPUSER DROP CONSTRAINT INTEG_120;",
            },
            new string[] {
                // [RS-HID]
                "ALTER TABLE TEMPUSER ADD RFID VARCHAR(12);",
                "ALTER TABLE USUARIOS ADD RFID VARCHAR(12);",
            },
            new string[] {
                "ALTER TABLE DIGITAIS ADD IMAGEM1 BLOB SUB_TYPE 0 SEGMENT SIZE 80;",
                "ALTER TABLE DIGITAIS ADD IMAGEM2 BLOB SUB_TYPE 0 SEGMENT SIZE 80;",
                "ALTER TABLE DIGITAIS ADD IMAGEM3 BLOB SUB_TYPE 0 SEGMENT SIZE 80;",
                "ALTER TABLE TMPUSERDIG ADD IMAGEM1 BLOB SUB_TYPE 0 SEGMENT SIZE 80;",
                "ALTER TABLE TMPUSERDIG ADD IMAGEM2 BLOB SUB_TYPE 0 SEGMENT SIZE 80;",
                "ALTER TABLE TMPUSERDIG ADD IMAGEM3 BLOB SUB_TYPE 0 SEGMENT SIZE 80;",
                "DELETE FROM DIGITAIS;",
            },
            new string[] {
                "ALTER TABLE USUARIOS ALTER SENHA TYPE VARCHAR(6);",
                "ALTER TABLE TEMPUSER ALTER SENHA TYPE VARCHAR(6);",
                "UPDATE USUARIOS SET PIS=0 WHERE PIS IS NULL;"
            },
            new string[] {
                // [REP]
                "ALTER TABLE EQUIPAMENTOS ADD LOGIN VARCHAR(20);",
                "ALTER TABLE EQUIPAMENTOS ADD SENHA VARCHAR(20);",
                "UPDATE EQUIPAMENTOS SET LOGIN='admin' WHERE LOGIN IS NULL;",
                "UPDATE EQUIPAMENTOS SET SENHA='admin' WHERE SENHA IS NULL;"
            },
            new string[] {
                // Necessarios para a integração Securllum !!
                "ALTER TABLE EQUIPAMENTOS ALTER IP TYPE VARCHAR(150);",
                "ALTER TABLE EQUIPAMENTOS ADD ISSECULLUM CHAR(1) DEFAULT '0' NOT NULL;",
                "ALTER TABLE USUARIOS ADD IDSECULLUM VARCHAR(20) DEFAULT '' NOT NULL;",
            },
            new string[] {
                // Colunas necessarias para o Ponto Eletronico... (AFD1):
                 "ALTER TABLE EQUIPAMENTOS ADD LAST_NSR_SECULLUM INTEGER DEFAULT 0 NOT NULL;"
            },
            new string[] {
                // ALTERADO TAMANHO DO CPF/RG PARA POSSIBILITAR AO USUARIO SALVAR TODO TIPO DE DOCUMENTO
                "ALTER TABLE USUARIOS ALTER RG TYPE VARCHAR(11);"
            },
            new string[] {
                // Indices de apontamentos para evitar sumico de relogios inatingiveis das buscas
                "CREATE INDEX IDX_APONTAMENTOS1 ON APONTAMENTOS (TIPO_REG);",
                "CREATE INDEX IDX_APONTAMENTOS2 ON APONTAMENTOS (EQUIPAMENTO);",
                "CREATE INDEX IDX_APONTAMENTOS3 ON APONTAMENTOS (DATA);"
            },
            new string[] {
                // Deixa cartões dos usuários mais flexíveis...
                "ALTER TABLE TEMPUSER ALTER CARTAO TYPE VARCHAR(16);",
                "ALTER TABLE USUARIOS ALTER CARTAO TYPE VARCHAR(16);"
            },
            new string[] {
                // Horario de verão para diferentes estados do brasil...
                "CREATE TABLE HVERAO(COD Integer NOT NULL, INICIO TIMESTAMP, FIM TIMESTAMP);",
                 "ALTER TABLE HVERAO ADD PRIMARY KEY (COD);",
                 "INSERT INTO HVERAO(COD) values (1);"
            },
            new string[] {
                // Indices de apontamentos para evitar travamento na coleta
                "CREATE INDEX IDX_APONTAMENTOS4 ON APONTAMENTOS (CAMPO_1);",
                "CREATE INDEX IDX_APONTAMENTOS5 ON APONTAMENTOS (GERADO_ARQUIVO);",
            },
            new string[] {
                // Índice de PIS em usuários como INT virtual (pq PIS pode ser muito longo para INDEX)
                 "CREATE INDEX ix_usuarios_pis2 ON USUARIOS COMPUTED BY (CAST(PIS AS BIGINT));",
            },
            new string[] {
                // Índice de PIS em apontamentos como BIGINT virtual
                "CREATE INDEX ix_Apontamento_campo1pis ON APONTAMENTOS COMPUTED BY (IIF(TIPO_REG=3,CAST(CAMPO_1 AS BIGINT),0));"
            },
        };
    
        /// <summary>
        /// Follows the same step rules. The model 27 insert and the rename of code 25 are
        /// standalone steps, so they run on every open after MODELOS is refilled. The APONTAMENTOS
        /// step stops at its first ALTER once CAMPO_0 exists.
        /// </summary>
        private static string[][] upd60000a = new string[][] {
            new string[] {
                // Novo modelo REP (nome comercial: REP iDClass 671)
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (27,'REP iDClass 671',9,20);",
            },
            new string[] {
                // Atualizando nome de modelo
                "UPDATE MODELOS SET NOME = 'REP iDClass 1510' WHERE CODIGO = 25;",
            },
            new string[] {
                // Aumenta o tamanho do campo CEI, para receber o CNPJ (de até 14 dígitos)
                "ALTER TABLE EQUIPAMENTOS ALTER CEI TYPE VARCHAR(14);",
            },
            new string[] {
                // Colunas p/ ser inserido no AFD3 as informações caso gravado isso no equipamento
                "ALTER TABLE APONTAMENTOS ADD CAMPO_0 VARCHAR(14);",
                "ALTER TABLE APONTAMENTOS ADD TIMEZONE INT;",
                "ALTER TABLE APONTAMENTOS ADD CAMPO_6 VARCHAR(100);",
                "ALTER TABLE APONTAMENTOS ALTER CAMPO_1 TYPE VARCHAR(24);",
                "ALTER TABLE APONTAMENTOS ALTER CAMPO_2 TYPE VARCHAR(24);",
            }
        };

        /// <summary>
        /// Runs after every other upgrade array. In the photo step, the TEMPUSER column comes
        /// first, so once it exists the USUARIOS columns in that step are not attempted.
        /// </summary>
        private static string[][] upd60000b = new string[][] {
            new string[] {
                // Novo modelo REP (nome comercial: REP iDClass Facial)
                "INSERT INTO MODELOS(CODIGO,NOME,COMM,COMM_MODE) values (28,'REP iDClass Facial',9,20);",
            },
            new string[] {
                "ALTER TABLE TEMPUSER ADD FOTOTIMESTAMP INT;",
                "ALTER TABLE USUARIOS ADD FOTOTIMESTAMP INT;",
                "ALTER TABLE USUARIOS ADD FOTOFEEDBACK VARCHAR(50);"
            }
        };
    
        /// <summary>
        /// Carrega as configurações do banco de dados do cidconfig
        /// </summary>
        /// <returns>bool</returns>
        private static bool LoadConfig()
        {
            // Nosso unico servidor...
            m_Server = null;
            // Both fields are cleared so that only the values chosen below take effect.
            m_DatabasePath = null;

            // Se não houver chave DefaultDB mas existir chaves RemoteDB, irá utilizar DB de usuário.
            bool isDefaultDB = true;
            // Missing keys fall back to a default, local, unmapped setup. For example, a config
            // with no basedados keys opens briledex.fdb embedded.
            if (!CidConfig.Global.TryGetBool("basedados.padrao", ref isDefaultDB))
                isDefaultDB = true;
            
            bool isRemoteDB = false;
            if (!CidConfig.Global.TryGetBool("basedados.remoto", ref isRemoteDB))
                isRemoteDB = false;
            
            string dBServerStr = "";
            if (!CidConfig.Global.TryGetString("basedados.servidor", ref dBServerStr))
                dBServerStr = "";
            
            string dBPathStr = "";
            if (!CidConfig.Global.TryGetString("basedados.caminho", ref dBPathStr))
                dBPathStr = "";

            // Verificado se o modo de usuarios está habilitado...
            bool isMapping = false;
            // Principal.MAPPING is assigned here as a side effect, when backup or Abre first loads
            // the configuration.
            if (!CidConfig.Global.TryGetBool("usuarios.mapeamento", ref isMapping))
                isMapping = false;
            Principal.MAPPING = isMapping;

            // Only padrao=false together with remoto=true selects a client/server connection. The
            // other three combinations use the embedded engine. For example, padrao=false,
            // remoto=true and a servidor value give Default mode with that value as DataSource.
            if (isDefaultDB || !isRemoteDB) 
            {
                // Device Embedded
                m_ServerType = FbServerType.Embedded;
            }
            else
            {
                // Device Default
                m_ServerType = FbServerType.Default;
            }

            // The default database always sits at the editable briledex.fdb path, and the
            // configured server and path are ignored.
            if (isDefaultDB)
            {
                m_DatabasePath = PathsHelper.GetEditableFilePath("briledex.fdb");
            }
            else {
                // A non-default database that is not remote opens caminho as a local file;
                // servidor is read but not used in that case.
                if (isRemoteDB)
                {
                    m_Server = dBServerStr;
                }
                m_DatabasePath = dBPathStr;
            }
            

            // Follows the same rule as the server type above, so local always means embedded.
            m_IsDBLocal = isDefaultDB || !isRemoteDB;
            m_IsDBDefault = isDefaultDB;
            m_IsInitialized = true;
            return true;
        }

        /// <summary>
        /// File-level maintenance for the default database: a once-a-day copy, then a pending
        /// restore, then pruning of old daily copies. For a non-default database it returns true
        /// without doing anything. Exceptions from the file operations reach the caller, and the
        /// method never uses the connection.
        /// </summary>
        public static bool backup()
        {
            // Verificação de atribuições aos valores dos atributos estáticos da classe
            if (!m_IsInitialized && !LoadConfig())
                return false;
           

            //backup apenas de base local
            if (!m_IsDBDefault)
                return true;

            string file_path = PathsHelper.GetEditableFilePath("briledex.fdb");

            if (file_path != null)
            {
                // The name carries only the date (backup_ followed by yyyyMMdd and .fdb). The
                // first call of a day creates the copy; later calls that day find it and skip,
                // even if the database has changed since.
                string backup_file_path = PathsHelper.CreateFilePath("backup" + DateTime.Now.ToString("_yyyyMMdd") + ".fdb");
                //Inibi recriação de um backup no mesmo dia.
                if (!File.Exists(backup_file_path))
                    File.Copy(file_path, backup_file_path);
            }


            // A pending briledex_restore.fdb replaces the live database, and it is deleted
            // afterwards so it is applied once. Today's backup has already been taken from the
            // file it replaces.
            string restore_file_path = PathsHelper.GetReadableFilePath("briledex_restore.fdb");
            
            if (restore_file_path != null)
            {
                if (file_path != null)
                    File.Delete(file_path);

                // The live path is rebuilt with CreateFilePath, so the restore still goes ahead
                // when file_path was null and there was nothing to delete.
                file_path = PathsHelper.CreateFilePath("briledex.fdb");
                File.Copy(restore_file_path, file_path);
                File.Delete(restore_file_path);
            }

            // Apaga arquivos de backup com mais de 15 dias
            DirectoryInfo appDataDir = new DirectoryInfo(PathsHelper.AppDataPath());
            // Only the top level of the application data folder is scanned.
            foreach (FileInfo dbFile in appDataDir.GetFiles("*.fdb", SearchOption.TopDirectoryOnly))
            {
                // A name qualifies only at exactly 19 characters: 7 for backup_, the 8 digits read
                // by Substring(7,8), and 4 for .fdb.
                DateTime backupDate;
                // Only names shaped backup_yyyyMMdd.fdb with a parseable date are candidates.
                // briledex.fdb, temp_bkp_* and restored_* files are never deleted here.
                if (dbFile.Name.Length == 19 &&
                    dbFile.Name.StartsWith("backup_") &&
                    DateTime.TryParseExact(dbFile.Name.Substring(7,8),
                    "yyyyMMdd", new System.Globalization.CultureInfo("en-us"),
                    System.Globalization.DateTimeStyles.None, out backupDate))
                {
                    // Days counts whole days from the parsed date to today. A copy dated 16 days
                    // ago gives 16 and is deleted; one dated 15 days ago is kept.
                    if((DateTime.Today.Subtract(backupDate).Days > 15))
                    {
                        dbFile.Delete();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Closes the connection but keeps the object. The next ConectaBaseDados reopens it with
        /// the connection string built the first time. Does nothing when no connection was ever
        /// built.
        /// </summary>
        public static void Fecha()
        {
            if (conn != null)
                conn.Close();
        }

        /// <summary>
        /// Builds the connection string only while conn is null; after that each call just reopens
        /// the cached object. Abre calls it once normally and a second time after the rebuild path
        /// has nulled conn.
        /// </summary>
        private static void ConectaBaseDados()
        {
            if (conn == null)
            {
                FbConnectionStringBuilder dbcs = new FbConnectionStringBuilder();
                // The same credentials are passed to gbak through its environment in the rebuild
                // path.
                dbcs.UserID     = Properties.Settings.Default.usuarioBaseDados;
                dbcs.Password   = Properties.Settings.Default.senhaBaseDados;
                dbcs.Charset    = "NONE";
                dbcs.ServerType = m_ServerType;
                // On Linux the Firebird 3 client library (libfbclient2) also serves the embedded engine.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    dbcs.ClientLibrary = "libfbclient.so.2";

                if (m_Server != null)
                {
                    dbcs.DataSource = m_Server;
                }
                
                dbcs.Database = m_DatabasePath;

                if (m_IsDBLocal)
                {
                    // With pooling off, Close ends the physical connection instead of returning it
                    // to a pool. The rebuild path relies on this when it copies and deletes the
                    // file right after closing.
                    dbcs.Pooling = false;
                }

                conn = new FbConnection(dbcs.ToString());


            }

            // Runs on every call, whether the connection was just built or reused.
            conn.Open();
        }

        /// <summary>
        /// Opens the database and brings its schema up to date. Returns false when the database was
        /// stamped by a newer version and true otherwise; any other failure is logged by message
        /// and rethrown. The query methods need this to have succeeded, since they otherwise see no
        /// open connection.
        /// </summary>
        public static bool Abre()
        {
            // Verificação de atribuições aos valores dos atributos estáticos da classe
            if (!m_IsInitialized && !LoadConfig())
                return false;

            try
            {
                ConectaBaseDados();

                if (m_IsDBLocal)
                {
                    try
                    {
                        // Verifica se é necessário um backup/restore
                        // por causa da alteração de versão do firebird.
                        int format = Convert.ToInt32(ExecuteDataTable(
                            "SELECT MAX(RDB$FORMAT) FROM RDB$FORMATS").Rows[0][0]);

                        // The rebuild runs only when the highest format number in RDB$FORMATS
                        // exceeds 150; otherwise this block does nothing, and the same check
                        // repeats on the next local open.
                        if (format > 150)
                        {
                            // 1. Ajustar RDB$FORMAT da tabela DIGITAIS para 253
                            if (Convert.ToInt32(ExecuteDataTable(@"SELECT MAX(rdb$format) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME='DIGITAIS'").Rows[0][0]) == 255)
                            {
                                // Reached only when DIGITAIS is at format 255. Its relation record
                                // is set to 253, and the RDB$FORMATS rows above 253 for the same
                                // relation id are deleted.
                                ExecuteNonQuery("update RDB$RELATIONS set rdb$format=253 where RDB$RELATION_NAME='DIGITAIS'");
                                int relId = Convert.ToInt32(ExecuteDataTable(@"SELECT RDB$RELATION_ID FROM RDB$RELATIONS WHERE RDB$RELATION_NAME='DIGITAIS'").Rows[0][0]);
                                ExecuteNonQuery("delete from RDB$FORMATS where rdb$relation_id=" + relId + " and rdb$format>253");
                            }

                            // 2. Aumentar tamanho do campo DIGITAL para 7000
                            ExecuteNonQuery(upd27_revert);
                            
                            // 3. Fazer backup completo com gbak
                            gravaLog("Vai executar Backup / Restore (gbak)!",true);

                            // The connection is closed, disposed and nulled so the database file
                            // is released for copying. Nulling makes ConectaBaseDados build a
                            // fresh connection when it is called again below.
                            conn.Close();
                            conn.Dispose();
                            conn = null;

                            // Vamos fazer backup da base de dados usando o gbak.exe
                            string databaseBeforeFilePath = PathsHelper.CreateFilePath("temp_bkp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".fdb");
                            // gbak reads a plain copy of the file rather than the live one, so the
                            // live file is left unchanged until the restore has succeeded.
                            string gbakBackupFilePath     = PathsHelper.CreateFilePath("temp_bkp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".fbk");

                            // The copy is made after the connection is closed and is kept
                            // afterwards. backup's pruning only matches backup_ names, so it never
                            // removes these temp_bkp_ files.
                            File.Copy(m_DatabasePath, databaseBeforeFilePath);

                            gravaLog("Executando Backup com gbak...", true);

                            // -t writes a transportable backup of the copy into the .fbk file.
                            // gbak.exe is looked up next to the application executable.
                            ProcessStartInfo gbakBackup = new ProcessStartInfo(
                                Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "gbak.exe"),
                                String.Format("-t \"{0}\" \"{1}\"",
                                    databaseBeforeFilePath, gbakBackupFilePath));
                            gbakBackup.UseShellExecute = false;
                            gbakBackup.RedirectStandardOutput = true;
                            gbakBackup.RedirectStandardError = true;
                            // The user and password reach gbak through its environment (ISC_USER,
                            // ISC_PASSWORD), not on its command line, which other users can read.
                            gbakBackup.EnvironmentVariables["ISC_USER"] = Properties.Settings.Default.usuarioBaseDados;
                            gbakBackup.EnvironmentVariables["ISC_PASSWORD"] = Properties.Settings.Default.senhaBaseDados;

                            var bkpProcess = Process.Start(gbakBackup);
                            // Both pipes are read to their end before the wait (the error pipe alongside
                            // the output), so gbak never blocks on a full pipe.
                            var lerErro = bkpProcess.StandardError.ReadToEndAsync();
                            string output = bkpProcess.StandardOutput.ReadToEnd();
                            string error = lerErro.Result;
                            bkpProcess.WaitForExit();

                            gravaLog("Saida do gbak.exe (Backup):\r\nOut:\r\n" + output + "\r\n\r\nErr:\r\n" + error, true);
                            
                            int exitCode = bkpProcess.ExitCode;
                            bkpProcess.Dispose();
                            gravaLog("Backup com gbak retornou: " + exitCode,true);
                            // A non-zero exit code throws into the catch below. At that point conn
                            // is null and the live file is unchanged, so Abre fails without
                            // reopening the database.
                            if (exitCode != 0)
                                throw new ApplicationException("Backup com gbak falhou!");

                            // 4. Fazer restore completo pelo gbak

                            string databaseRestoreFilePath = PathsHelper.CreateFilePath("restored_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".fdb");
                            gravaLog("Executando Restore com gbak...", true);

                            // -c creates a new database at the restored_ path from the .fbk; the
                            // live path is replaced only after this exits with 0.
                            ProcessStartInfo gbakRestore = new ProcessStartInfo(
                                Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "gbak.exe"),
                                String.Format("-c \"{0}\" \"{1}\"",
                                    gbakBackupFilePath, databaseRestoreFilePath));
                            gbakRestore.UseShellExecute = false;
                            gbakRestore.RedirectStandardOutput = true;
                            gbakRestore.RedirectStandardError = true;
                            gbakRestore.EnvironmentVariables["ISC_USER"] = Properties.Settings.Default.usuarioBaseDados;
                            gbakRestore.EnvironmentVariables["ISC_PASSWORD"] = Properties.Settings.Default.senhaBaseDados;

                            var restoreProcess = Process.Start(gbakRestore);
                            lerErro = restoreProcess.StandardError.ReadToEndAsync();
                            output = restoreProcess.StandardOutput.ReadToEnd();
                            error = lerErro.Result;
                            restoreProcess.WaitForExit();

                            gravaLog("Saida do gbak.exe (Restore):\r\nOut:\r\n" + output + "\r\n\r\nErr:\r\n" + error, true);

                            exitCode = restoreProcess.ExitCode;
                            restoreProcess.Dispose();
                            gravaLog("Restore com gbak retornou: " + exitCode, true);
                            if (exitCode != 0)
                                throw new ApplicationException("Restore com gbak falhou!");

                            // The restored file is copied over the original path, and the
                            // restored_ file is also left in place.
                            File.Delete(m_DatabasePath);
                            File.Copy(databaseRestoreFilePath, m_DatabasePath);

                            // Builds a fresh connection, since conn was nulled before the copy.
                            ConectaBaseDados();
                        }
                    }
                    catch(Exception e)
                    {
                        gravaLog("Erro durante Backup/Restore com gbak: " + e.ToString(), true);
                        // The exception also reaches the outer catch, which writes its message to
                        // the log a second time.
                        throw;
                    }
                }

                 // Stays 0 when VERSAO is missing or empty, so the final stamp is written for such
                 // databases.
                 int version = 0;
                 try
                 {
                     // log is false so that a missing VERSAO table on an older database is not
                     // written to the error log; the resulting FbException is swallowed below.
                     DataTable tVersion = ExecuteDataSet("SELECT FIRST 1 v.VER FROM VERSAO v ORDER BY v.ID DESC", new FbParameter[0], false).Tables[0];
                     if (tVersion.Rows.Count > 0)
                     {
                         version = Convert.ToInt32(tVersion.Rows[0][0]);
                         // Only a strictly newer stamp blocks. An equal stamp passes and skips the
                         // final insert.
                         if (version > s_Versao)
                         {
                             MessageBox.Show("A base de dados já foi utilizada com uma versão mais nova do Gerenciador e não poderá mais ser usada com essa versão.\r\nEm caso de dúvidas, por favor entre em contato com seu fornecedor.", "Versão desatualizada", MessageBoxButtons.OK, MessageBoxIcon.Information);
                             // Returns before any upgrade runs, leaving the connection open.
                             return false;
                         }
                     }
                 }
                 catch (FbException) { }


                // Unlike the upgrade steps, this runs with logging on and without a try, so a
                // failure here reaches the outer catch and aborts Abre.
                ExecuteNonQuery(upd24);

                #region "Upgrades 3.0.x"
                // Pode dar erro porque são para base de dados antigas

                // Campo para zona de ligação TCP
                try
                {
                    // Every upgrade statement passes log=false because failures are expected on
                    // databases that already have the change. Within one try, the first failure
                    // skips the remaining statements of that block.
                    ExecuteNonQuery(upd30a, false);
                    ExecuteNonQuery(upd30b, false);
                    ExecuteNonQuery(upd30c, false);
                    ExecuteNonQuery(upd30d, false);
                    ExecuteNonQuery(upd30e, false);
                    ExecuteNonQuery(upd30f, false);
                    ExecuteNonQuery(upd30g, false);
                    ExecuteNonQuery(upd30h, false);
                    ExecuteNonQuery(upd30i, false);
                    ExecuteNonQuery(upd30j, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.4.x"
                // Pode dar erro porque são para base de dados antigas
                try
                {
                    ExecuteNonQuery(upd34a, false);
                    ExecuteNonQuery(upd34b, false);
                    ExecuteNonQuery(upd34c, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.5.x"
                try
                {
                    ExecuteNonQuery(upd35a, false);
                    ExecuteNonQuery(upd35b, false);
                    ExecuteNonQuery(upd35c, false);
                    ExecuteNonQuery(upd35d, false);
                    ExecuteNonQuery(upd35e, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.6.x"
                try
                {
                    ExecuteNonQuery(upd36, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.7.x"
                try
                {
                    ExecuteNonQuery(upd37a, false);
                    ExecuteNonQuery(upd37b, false);
                    ExecuteNonQuery(upd37c, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.8.x"
                try
                {
                    ExecuteNonQuery(upd38a, false);
                    ExecuteNonQuery(upd38b, false);
                }
                catch { }
                // The department steps use separate tries so the generator and trigger are still
                // attempted when the table already exists.
                try
                {
                    ExecuteNonQuery(upd38c, false);
                    ExecuteNonQuery(upd38d, false);
                    ExecuteNonQuery(upd38e, false);
                    ExecuteNonQuery(upd38f, false);
                }
                catch { }
                // Parte 2 do patch 3.8
                try
                {
                    ExecuteNonQuery(upd38g, false);
                }
                catch { }
                try
                {
                    ExecuteNonQuery(upd38h, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.9.1"
                // Campo APPEND para indica se é append ou overwrite.
                try
                {
                    ExecuteNonQuery(upd391a, false);
                    ExecuteNonQuery(upd391b, false);
                }
                catch { }
                #endregion
                #region "Upgrades 3.9.2"
                // Isso é o sistema de login
                try
                {
                    ExecuteNonQuery(upd392a, false);
                    ExecuteNonQuery(upd392b, false);
                    ExecuteNonQuery(upd392c, false);

                    // Reached only on the open that creates MANAGERS, so the default admin login
                    // is created once. ActionLog error reporting is off during Create and is
                    // turned back on in the finally even if Create throws.
                    Manager managerCreate = new Manager();
                    ActionLog.ErrorReporting = false;
                    try
                    {
                        managerCreate.Create("admin", "admin", Manager.Privileges.Admin);
                    }
                    finally
                    {
                        ActionLog.ErrorReporting = true;
                    }

                }
                catch { }

                // Log de conexão o sistema de login
                try
                {
                    ExecuteNonQuery(upd392d, false);
                }
                catch { }

                // Exclusão mútua
                try
                {
                    ExecuteNonQuery(upd392e, false);
                    ExecuteNonQuery(upd392f, false);
                }
                catch { }
                #endregion
                #region "Verifica Upgrades 3.9.5"
                try
                {
                    ExecuteNonQuery(upd395b, false);
                } catch { }
                #endregion
                #region "Verifica Mudanças dos modelos para SQL (3.9.6)"
                
                // Removendo as linhas cheias da tabela modelos... para apenas acertar no switch
                foreach (string updok in upd396a)
                {
                    try
                    {
                        // Each model statement has its own try, so the DELETE and every insert run
                        // on each open. MODELOS is emptied and refilled with codes 1 to 19, and
                        // the later MODELOS inserts then find no rows above 19.
                        ExecuteNonQuery(updok, false);
                    }
                    catch { }
                }

                #endregion
                #region "Verifica MEGA-Upgrades 3.9.17"
                
                foreach (string[] updok in upd397a)
                {
                    foreach (string updok2 in updok)
                    {
                        try
                        {
                            // Here each statement, not each array, is tried separately. The ADD
                            // COLUMN lines fail after their first run, but the UPDATE lines
                            // setting COMM and COMM_MODE run every time and reapply those values
                            // to the rows just refilled. The LOG copy finds no COD-less rows once
                            // the trigger numbers every new insert.
                            ExecuteNonQuery(updok2, false);
                        }
                        catch { }
                    }
                }
                #endregion
                #region "Upgrades ~3.9.37~ 3.98 e correlatos (Publicado em construção 07/08/2017)"
                // From here on the try wraps each inner array. For example, on an upgraded
                // database step 6 fails at DROP TIPO, so its DELETE FROM APONTAMENTOS and
                // generator reset never run again. Step 3 contains no DDL, so its model inserts
                // and COMM update succeed on each open.
                foreach (string[] updok in upd3980a)
                {
                    try
                    {
                        foreach (string updok2 in updok)
                        {
                            ExecuteNonQuery(updok2, false);
                        }
                    }
                    catch { }
                }
                #endregion
                #region "Upgrades 4.00.04 (Publicado em construção 08/08/2017 como 3.109)"
                // Same per-step rule as above.
                foreach (string[] updok in upd40004a)
                {
                    try
                    {
                        foreach (string updok2 in updok)
                        {
                            ExecuteNonQuery(updok2, false);
                        }
                    }
                    catch { }
                }
                #endregion
                #region "Upgrades 5.0.00 (Publicado em construção 4.138 em 05/10/2017)"
                // Same per-step rule; the constraint drops are single-statement steps, so each is
                // retried on every open and fails harmlessly once the constraint is gone.
                foreach (string[] updok in upd50000a)
                {
                    try
                    {
                        foreach (string updok2 in updok)
                        {
                            ExecuteNonQuery(updok2, false);
                        }
                    }
                    catch { }
                }
                #endregion
                #region "Upgrades 6.0.00 (Publicado em construção 5.132 em 12/01/2018)"
                foreach (string[] updok in upd60000a)
                {
                    try
                    {
                        foreach (string updok2 in updok)
                        {
                            ExecuteNonQuery(updok2, false);
                        }
                    }
                    catch { }
                }
                #endregion
                #region "Upgrades 6.0.00 (maio de 2019)"
                foreach (string[] updok in upd60000b)
                {
                    try
                    {
                        foreach (string updok2 in updok)
                        {
                            ExecuteNonQuery(updok2, false);
                        }
                    }
                    catch { }
                }
                #endregion

                #region "UPDATES MANUAIS"
                //update firebird 3
                try
                {
                    //Verificando se constraint (de integridade) foi inserido automaticamente "não proposital" problema do firebird 3.
                    var tIntegridade = ExecuteDataTable("select rdb$constraint_name from rdb$relation_constraints where rdb$relation_name = 'EQUIPAMENTOS' and rdb$constraint_type='UNIQUE' and rdb$constraint_name like 'INTEG_%'");
                    // The drop happens only when exactly one auto-named UNIQUE constraint exists
                    // on EQUIPAMENTOS; with none or several, nothing is dropped. The name read
                    // from the system table is concatenated into the DDL.
                    if (tIntegridade.Rows.Count == 1)
                    { 
                        var strConstraint = tIntegridade.Rows[0][0].ToString();
                        ExecuteNonQuery("ALTER TABLE EQUIPAMENTOS DROP CONSTRAINT " + strConstraint);
                    }
                }
                catch { }
                #endregion

                // Runs for any older stamp, including 0 for a missing or empty VERSAO. The insert
                // passes log=false and is wrapped in a try, so if VERSAO does not exist the stamp
                // is silently not written.
                if (version < s_Versao)
                {
                    try
                    {
                        ExecuteNonQuery(String.Format("INSERT INTO VERSAO(VER,DATA)VALUES({0},CURRENT_TIMESTAMP);", s_Versao), false);
                    }
                    catch { }
                }

                
            }
            catch (Exception e)
            {
                // Logs only the message, with the stack at this call, then rethrows the original
                // exception to Abre's caller.
                gravaLog(e.Message);
                throw;
            }

            return true;
        }

        // Overload de ExecuteNonQuery
        public static void ExecuteNonQuery(String sql, bool log)
        {
            // Passes the log flag through unchanged, so Abre's upgrade calls reach the core
            // overload with logging off.
            FbParameter[] parms = { };
            ExecuteNonQuery(sql, parms, log);
        }

        public static void ExecuteNonQuery(String sql)
        {
            FbParameter[] parms = { };
            // Goes through the parameter overload, which turns logging on.
            ExecuteNonQuery(sql, parms);
        }

        public static void ExecuteNonQuery(String sql, FbParameter[] parms) {
            ExecuteNonQuery(sql, parms, true);
        }

        /// <summary>
        /// The core non-query path that every overload reaches. On a null or closed connection it
        /// returns without running anything and without an error. Each call creates and disposes
        /// its own command on the shared connection. A failure is logged with its SQL text when log
        /// is true and then rethrown.
        /// </summary>
        public static void ExecuteNonQuery(String sql, FbParameter[] parms, bool log)
        {
            if ((conn == null) || (conn.State == ConnectionState.Closed))
                return;

            try
            {
                // The using disposes the command also when the statement fails.
                using (FbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;

                    foreach (FbParameter param in parms)
                    {
                        // Clones are added, so the caller's FbParameter objects are never attached
                        // to this command and can be passed to later calls.
                        cmd.Parameters.Add((FbParameter)((ICloneable)param).Clone());
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (log)
                {
                    gravaLog(sql + " " + ex.Message);
                }

                throw ex;
            }
        }

        /// <summary>
        /// Builds the SQL by inserting quote-escaped arguments into the format, then runs it with
        /// logging on.
        /// </summary>
        public static void ExecuteNonQuery(String format, params String[] data)
        {
            ExecuteNonQuery(FormatStringForSql(format, data));
        }

        /// <summary>
        /// Doubles every single quote in each argument, so it's becomes it''s, then fills {0}, {1}
        /// and so on. The escaped values are written back into the caller's array, a null element
        /// throws, and the format string itself is not escaped.
        /// </summary>
        public static String FormatStringForSql(String format, params String[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = data[i].Replace("'","''");
            }
            return String.Format(format, data);
        }

        /// <summary>
        /// Returns the text without surrounding quotes, so the SQL around it must supply them.
        /// </summary>
        public static String FormatStringForSql(String str)
        {
            str = str.Replace("'","''");
            return str;
        }

        public static DataTable ExecuteDataTable(String sql)
        {
            FbParameter[] parms = { };
            return ExecuteDataTable(sql, parms);
        }

        public static DataSet ExecuteDataSet(String sql)
        {
            FbParameter[] parms = { };
            return ExecuteDataSet(sql, parms);
        }

        public static DataTable ExecuteDataTable(String sql, FbParameter[] parms)
        {
            // Returns the first table of the set. On a closed connection this is the placeholder
            // empty table, so callers that read Rows[0] get an index exception instead of data.
            return ExecuteDataSet(sql, parms).Tables[0];
        }

        public static DataSet ExecuteDataSet(String sql, FbParameter[] parms)
        {
            // Logging defaults to on.
            return ExecuteDataSet(sql, parms, true);
        }

        /// <summary>
        /// The core query path: fills a new DataSet through the shared connection and retries
        /// deadlocks.
        /// </summary>
        public static DataSet ExecuteDataSet(String sql, FbParameter[] parms, bool log)
        {
            if ((conn == null) || (conn.State == ConnectionState.Closed))
            {
                // One empty table is added so that callers can index Tables[0] without a null
                // check.
                DataSet emptyds = new DataSet();
                emptyds.Tables.Add();
                return emptyds;
            }

            // Holds the most recent deadlock, which is rethrown after the third failed attempt.
            Exception lastDeadlock = null;

            // 3 possibilidades de execucao...
            for (int j = 0; j < 3; j++)
            {
                try
                {
                    FbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = sql;

                    foreach (FbParameter param in parms)
                    {
                        cmd.Parameters.Add((FbParameter)((ICloneable)param).Clone());
                    }

                    FbDataAdapter adapter = new FbDataAdapter(cmd);

                    DataSet ds = new DataSet();
                    adapter.Fill(ds);

                    cmd.Dispose();

                    return ds;
                }
                catch (FbException fbe) when (fbe.Message.Contains("deadlock"))
                {
                    // Only exceptions whose message contains deadlock are retried, and these are
                    // never logged. Each failed attempt waits 10 ms, so three deadlocks cost about
                    // 30 ms before the last one is thrown.
                    lastDeadlock = fbe;
                    Thread.Sleep(10);
                    continue;
                }
                catch (Exception ex)
                {
                    // Any other error is logged with its SQL when log is true and rethrown at
                    // once, without a retry.
                    if (log)
                    {
                        gravaLog(sql + " " + ex.Message);
                    }

                    throw;
                }
            }

            if (lastDeadlock == null)
                lastDeadlock = new ApplicationException("Erro com base de dados!");

            throw lastDeadlock;
            
        }

        // Grava erro em arquivo "Log"
        public static void gravaLog(string st, bool stacktrace = true)
        {
            // Any failure inside, including an unwritable log folder, is swallowed, so logging
            // never throws into the caller's error handling.
            try
            {
                lock (s_Lock)
                {
                    // One file per calendar day, named logerro_ plus yyyyMMdd plus .txt; entries
                    // are appended.
                    string logpath = PathsHelper.GetOrCreateEditableFilePath(
                        "logerro_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"
                    );

                    StreamWriter log = File.AppendText(logpath);
                    
                    // With stacktrace on (the default) the entry is a framed block: time, program
                    // version, message and Environment.StackTrace. That trace is the stack at this
                    // call, not the stack of any exception being logged. Otherwise the entry is
                    // one line with a millisecond timestamp.
                    if (stacktrace)
                    {
                        log.WriteLine("===============================");
                        log.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " v. " + Program.Version);
                        log.WriteLine(st);
                        log.WriteLine("Stack trace: ");
                        log.WriteLine(System.Environment.StackTrace);
                        log.WriteLine("===============================");
                    }
                    else {
                        log.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + ": " + st);
                    }

                    log.Flush();

                    log.Close();
                    log.Dispose();
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Keeps trying until it enters or the user gives up; returns true once entered and false
        /// when the user declines. Users allowed to unlock get Abort, Retry and Ignore, with Retry
        /// as the default; Ignore returns false. Others get Yes and No, where No returns false. On
        /// a local database it returns true with no dialog.
        /// </summary>
        public static bool HandleEnterCriticalSection()
        {
            while (!BaseDados.EnterCriticalSection())
            {
                if (Principal.Manager.AllowUnlockMutex)
                {
                    DialogResult result = MessageBox.Show(
                        "Existe outro usuário na rede fazendo alterações que impedem esta operação no instante atual. O que deseja fazer?" +
                        "\n\nA opção Anular somente deverá ser usada como último recurso se for confirmado que no instante atual não existe " +
                        "outro usuário na rede utilizando uma função que exija exclusividade.",
                        "Em uso",
                        MessageBoxButtons.AbortRetryIgnore,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2
                    );
                    

                    if (result == DialogResult.Abort)
                    {
                        // Forces GEN_MUTEX back to 0, so the loop's next attempt draws 1 and
                        // enters.
                        BaseDados.LeaveCriticalSection();
                    }
                    else if (result == DialogResult.Ignore)
                    { 
                        return false;
                    }
                        
                }
                else
                {
                    if (MessageBox.Show("Existe outro usuário na rede fazendo alterações que impedem esta operação no instante atual. " +
                        "Deseja tentar novamente?\n\nSe o problema persistir, entre em contato com o administrador do sistema.",
                        "Em uso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Trace: with GEN_MUTEX at 0, the first client draws 1 and enters. A second client draws 2
        /// and gets false, and its retries draw 3, 4 and so on, because a failed attempt does not
        /// undo its increment. Once the holder leaves, the value is 0 again and the next draw
        /// returns 1. On a closed connection, the empty placeholder table makes Rows[0] throw.
        /// </summary>
        public static bool EnterCriticalSection()
        {
            if (m_IsDBLocal)
                return true;

            // Coloca GEN_MUTEX em 1
            if (Convert.ToInt32(ExecuteDataTable("SELECT NEXT VALUE FOR GEN_MUTEX FROM RDB$DATABASE").Rows[0][0]) > 1)
                return false; // Outra máquina está em uma seção crítica

            // Caso contrário, manteremos GEN_MUTEX em 1 e carregamos a seção crítica
            // utilizando remote database no modo cliente/servidor.
            return true;
        }

        /// <summary>
        /// Also reached from the Abort choice in HandleEnterCriticalSection, where this client
        /// never entered the section.
        /// </summary>
        public static void LeaveCriticalSection()
        {
            if (m_IsDBLocal)
                return;

            ExecuteNonQuery("SET GENERATOR GEN_MUTEX TO 0");
        }

        /// <summary>
        /// Restores the admin login with password admin and Admin privilege. It edits the login
        /// when PreLogin("admin") succeeds, otherwise creates it, and returns the result of that
        /// call.
        /// </summary>
        public static bool ResetPasswd()
        {
            Manager manager = new Manager();
            if (manager.PreLogin("admin"))
            {
                // Admin com senha admin
                return manager.Edit("admin", "admin", Manager.Privileges.Admin);
            }
            else
            {
                // Acesso novinho de admin com senha admin
                return manager.Create("admin", "admin", Manager.Privileges.Admin);
            }
        }
    }
}
