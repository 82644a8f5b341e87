-- Stand-in for the ERP's Oracle tables: only the tables and columns that the queries use.
-- Keys and codes are varchar; quantities and lengths double precision, so that divisions give
-- fractions as on Oracle. Chinese text is stored as its GB2312 bytes read as Latin-1.
SET client_min_messages = warning;
DROP TABLE IF EXISTS ABPOS, LIEFDAT, ABAUFM, WASTAMM, HRSTAMM, WBBST, BABEW, BABST, ABFOLGE, TXTIND;

CREATE TABLE ABPOS (
    ABPMANDANT varchar(2), ABPAUFKRS varchar(2), ABPAUFLFD varchar(6), ABPAUFPOS varchar(3),
    ABPAUFART varchar(2), ABPERLKZ varchar(1), ABPLIEFNR varchar(8), ABPART varchar(20),
    ABPVAR varchar(3), ABPFARBE varchar(10), ABPSTARTDAT varchar(8), ABPENDDAT varchar(8),
    ABPSOLLMENGE1 double precision, ABPANZSTK double precision, ABPNEUBEN varchar(8));
CREATE TABLE LIEFDAT (LSMANDANT varchar(2), LSLIEFNR varchar(8), LSNAME1 varchar(40));
CREATE TABLE ABAUFM (
    ABAMANDANT varchar(2), ABAAUFKRS varchar(2), ABAAUFLFD varchar(6), ABAAUFPOS varchar(3),
    ABAAPOS varchar(4), ABADIAUFKRS varchar(2), ABADIAUFLFD varchar(6), ABADIAUFPOS varchar(3));
CREATE TABLE WASTAMM (
    WAMANDANT varchar(2), WAART varchar(20), WAVAR varchar(3), WARSTDLG double precision,
    WARWBRT double precision, WARGRLFD double precision, WARFDDIK double precision,
    WARFDDIS double precision, WAEINZNR double precision);
CREATE TABLE HRSTAMM (HRMANDANT varchar(2), HRBENID varchar(8), HRNNAME varchar(40));
CREATE TABLE WBBST (
    WBBMANDANT varchar(2), WBBAUFKRS varchar(2), WBBAUFLFD varchar(6), WBBAUFPOS varchar(3),
    WBBSTKNR varchar(10), WBBSSTKLG double precision);
CREATE TABLE BABEW (
    BBMANDANT varchar(2), BBBAUMKRS varchar(2), BBBAUMLFD varchar(6), BBBS varchar(2),
    BBMTR double precision, BBAUFKRS varchar(2), BBAUFLFD varchar(6), BBAUFPOS varchar(3));
CREATE TABLE BABST (BMMANDANT varchar(2), BMBAUMKRS varchar(2), BMBAUMLFD varchar(6), BMBEM varchar(40));
CREATE TABLE ABFOLGE (
    ABFAUFKRS varchar(2), ABFAUFLFD varchar(6), ABFAUFPOS varchar(3), ABFMANUELKZ varchar(1),
    ABFMNRKRS varchar(2), ABFMLFDNR varchar(6), ABFMPOS varchar(3));
-- Text lines: kind (e.g. 'ABP'), key (the order parts joined), line number, text.
CREATE TABLE TXTIND (TXTIPIND varchar(3), TXTIKEY varchar(30), TXTILFD integer, TXTITXT varchar(80));

-- Oracle's one-argument TO_NUMBER.
CREATE OR REPLACE FUNCTION to_number(text) RETURNS numeric
    LANGUAGE sql IMMUTABLE AS 'SELECT $1::numeric';
