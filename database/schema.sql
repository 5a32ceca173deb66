-- PostgreSQL schema standing in for the Oracle schema of the channel manager: the tables and
-- views that the project's statements name (they name no sequence: keys are GUIDs or MAX+1),
-- loaded by scripts/db.sh.
-- Names are unquoted, so PostgreSQL keeps them in lower case; the OracleClient stand-in
-- (stubs/OracleClient) hands result column names back in upper case, as Oracle does.
-- Types: RAW(16) GUID columns are uuid (the stand-in binds a RAW's 16 bytes as the uuid with
-- those bytes, and a hex string literal compares as Oracle converts it); NUMBER is numeric
-- (integer where the code stores counts, codes and kinds); VARCHAR2 is varchar; DATE is
-- timestamp.

-- Oracle's objects that the statements use -----------------------------------------------
CREATE VIEW dual AS SELECT 'X'::varchar(1) AS dummy;

-- SYS_GUID(): a new RAW(16)
CREATE FUNCTION sys_guid() RETURNS uuid LANGUAGE sql AS 'SELECT gen_random_uuid()';

-- TRUNC(date): the date at midnight; TRUNC(date - date): whole days between
CREATE FUNCTION trunc(timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT date_trunc(''day'', $1)';
CREATE FUNCTION trunc(interval) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT trunc(extract(epoch FROM $1) / 86400)';

-- date + n, date - n: n days (fractions allowed), as Oracle's DATE arithmetic
CREATE FUNCTION ora_date_add(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 + $2 * interval ''1 day''';
CREATE FUNCTION ora_date_sub(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $1 - $2 * interval ''1 day''';
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = ora_date_add);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = ora_date_sub);

-- text = number: Oracle compares by converting the text to a number (a text compared with an
-- untyped value still compares as text)
CREATE FUNCTION ora_eq_num(text, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::numeric = $2';
CREATE OPERATOR = (LEFTARG = text, RIGHTARG = numeric, FUNCTION = ora_eq_num);
CREATE FUNCTION ora_eq_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::numeric = $2';
CREATE OPERATOR = (LEFTARG = text, RIGHTARG = integer, FUNCTION = ora_eq_int);

-- number || number: Oracle concatenates the numbers' texts (sums of flags joined into one string)
CREATE FUNCTION ora_concat_num(bigint, bigint) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text || $2::text';
CREATE OPERATOR || (LEFTARG = bigint, RIGHTARG = bigint, FUNCTION = ora_concat_num);

-- Tables ------------------------------------------------------------------------------------
-- Columns as the statements, the back office's mappings (016 GlobalMapping) and the values bound
-- to them name them; the key is the table's own id column.

-- The licence table that NHLicence reads (owner NHLIC); it holds no licence.
CREATE SCHEMA nhlic;
CREATE TABLE nhlic.tnht_nlic (
    nlic_oldl varchar,
    nlic_user varchar,
    papo_codi numeric
);
CREATE TABLE twnh_acad (
    acad_id uuid,
    admn_id uuid,
    hote_id uuid,
    PRIMARY KEY (acad_id)
);
CREATE TABLE twnh_acwn (
    acad_id     uuid,
    acad_agfid  varchar(1),
    acad_depo   varchar(1),
    acad_entfid varchar,
    acad_pago   varchar(1),
    PRIMARY KEY (acad_id)
);
CREATE TABLE twnh_admn (
    admn_id    uuid,
    admn_code  varchar,
    admn_email varchar,
    admn_name  varchar,
    admn_pass  varchar,
    admn_stat  varchar(1),
    admn_type  varchar(1),
    grup_id    uuid,
    PRIMARY KEY (admn_id)
);
CREATE TABLE twnh_afil (
    afil_id   uuid,
    afil_valu varchar,
    afil_vana varchar,
    ecaf_id   uuid,
    PRIMARY KEY (afil_id)
);
CREATE TABLE twnh_arrq (
    arrq_id    uuid,
    arrq_date  timestamp,
    arrq_ding  timestamp,
    arrq_done  timestamp,
    arrq_rreq  varchar,
    arrq_rres  varchar,
    arrq_stat  integer DEFAULT 0,
    chmg_iden  varchar,
    chmg_reply varchar,
    echh_id    uuid,
    PRIMARY KEY (arrq_id)
);
CREATE TABLE twnh_cexd (
    cexd_id   uuid,
    cexd_stat integer,
    cexd_type integer,
    cexp_id   uuid,
    date_upda timestamp,
    echh_id   uuid,
    PRIMARY KEY (cexd_id)
);
CREATE TABLE twnh_cexp (
    cexp_id   uuid,
    cexp_ding timestamp,
    cexp_done timestamp,
    cexp_pmsi varchar,
    cexp_stat integer,
    epms_call timestamp,
    hote_id   uuid,
    PRIMARY KEY (cexp_id)
);
CREATE TABLE twnh_chcc (
    chcc_id   uuid,
    echn_code integer,
    echn_eccc varchar,
    echn_ecna varchar,
    PRIMARY KEY (chcc_id)
);
CREATE TABLE twnh_chcf (
    chcf_id    uuid,
    avai_mblq  integer,
    avai_mday  integer,
    avai_tout  integer,
    clas_tout  integer,
    comm_retr  integer,
    cpro_tout  integer,
    cres_tout  integer,
    dact_avail varchar,
    dact_canc  varchar,
    dact_clas  varchar,
    dact_mapc  varchar,
    dact_mapg  varchar,
    dact_modc  varchar,
    dact_pric  varchar,
    dact_resc  varchar,
    dact_rest  varchar,
    dcms_autp  integer,
    dcms_prip  integer,
    dcms_tfin  varchar,
    dcms_tini  varchar,
    durl_avail varchar,
    durl_canc  varchar,
    durl_clas  varchar,
    durl_cpro  varchar,
    durl_fpro  varchar,
    durl_gccc  varchar,
    durl_gcho  varchar,
    durl_gcla  varchar,
    durl_gcmo  varchar,
    durl_gmod  varchar,
    durl_gser  varchar,
    durl_gsum  varchar,
    durl_mapc  varchar,
    durl_mapg  varchar,
    durl_modc  varchar,
    durl_pric  varchar,
    durl_resc  varchar,
    durl_rese  varchar,
    durl_rest  varchar,
    durl_sync  varchar,
    durl_upro  varchar,
    echn_ckey  varchar,
    echn_code  integer,
    echn_pass  varchar,
    echn_user  varchar,
    expo_asyn  integer,
    fpro_tout  integer,
    gcla_tout  integer,
    gser_tout  integer,
    gsum_tout  integer,
    mapc_tout  integer,
    mapg_tout  integer,
    pres_cout  integer,
    pres_tout  integer,
    pric_mblq  integer,
    pric_mday  integer,
    pric_tout  integer,
    pull_nott  integer,
    rest_mblq  integer,
    rest_mday  integer,
    rest_tout  integer,
    rply_avail varchar,
    rply_pric  varchar,
    rply_rest  varchar,
    sync_tout  integer,
    upro_tout  integer,
    PRIMARY KEY (chcf_id)
);
CREATE TABLE twnh_chdo (
    chdo_id   uuid,
    echn_code integer,
    echn_ecdo varchar,
    echn_ecna varchar,
    PRIMARY KEY (chdo_id)
);
CREATE TABLE twnh_chga (
    chga_id   uuid,
    echn_code integer,
    echn_ecga varchar,
    echn_gana varchar,
    PRIMARY KEY (chga_id)
);
CREATE TABLE twnh_chmo (
    chmo_id   uuid,
    echn_code integer,
    echn_ecmo varchar,
    echn_ecna varchar,
    PRIMARY KEY (chmo_id)
);
CREATE TABLE twnh_chmp (
    chmp_id   uuid,
    echn_code integer,
    echn_ecmp varchar,
    echn_mpna varchar,
    PRIMARY KEY (chmp_id)
);
CREATE TABLE twnh_chms (
    chms_id   uuid,
    echn_code integer,
    echn_ecms varchar,
    echn_ecna varchar,
    PRIMARY KEY (chms_id)
);
CREATE TABLE twnh_chom (
    chom_id   uuid,
    echn_code integer,
    echn_ecna varchar,
    echn_ecom varchar,
    PRIMARY KEY (chom_id)
);
CREATE TABLE twnh_chpa (
    chpa_id   uuid,
    echn_code integer,
    echn_ecpa varchar,
    echn_pana varchar,
    PRIMARY KEY (chpa_id)
);
CREATE TABLE twnh_chpp (
    chpp_id   uuid,
    echn_code integer,
    echn_ptna varchar,
    echn_ptyp varchar,
    PRIMARY KEY (chpp_id)
);
CREATE TABLE twnh_chsr (
    chsr_id   uuid,
    echn_code integer,
    echn_ecsr varchar,
    echn_srna varchar,
    PRIMARY KEY (chsr_id)
);
CREATE TABLE twnh_chsv (
    chsv_id   uuid,
    echn_code integer,
    echn_ecsv varchar,
    echn_svna varchar,
    PRIMARY KEY (chsv_id)
);
CREATE TABLE twnh_coer (
    coer_id   uuid,
    coer_info varchar,
    coer_type integer,
    echh_id   uuid,
    PRIMARY KEY (coer_id)
);
CREATE TABLE twnh_cori (
    cori_pk   uuid,
    cori_code varchar,
    cori_id   bigint,
    cori_name varchar,
    echn_code integer,
    PRIMARY KEY (cori_pk)
);
CREATE TABLE twnh_curl (
    curl_id    uuid,
    cloud_pass varchar,
    cloud_user varchar,
    curl_code  varchar,
    curl_curl  varchar,
    PRIMARY KEY (curl_id)
);
CREATE TABLE twnh_currency (
    currency_id   uuid,
    currency_code varchar,
    fore_codi     varchar,
    hote_id       uuid,
    unmo_codi     varchar,
    PRIMARY KEY (currency_id)
);
CREATE TABLE twnh_ecaf (
    ecaf_id   uuid,
    ecaf_type integer,
    echh_id   uuid,
    PRIMARY KEY (ecaf_id)
);
CREATE TABLE twnh_ecat (
    ecat_id   uuid,
    echh_id   uuid,
    echn_atna varchar,
    echn_ecat varchar,
    newh_atna varchar,
    newh_ecat varchar,
    PRIMARY KEY (ecat_id)
);
CREATE TABLE twnh_eccc (
    eccc_id   uuid,
    eccc_defa varchar(1),
    echh_id   uuid,
    echn_ecad varchar,
    echn_eccc varchar,
    echn_ecna varchar,
    newh_cred varchar,
    newh_crna varchar,
    PRIMARY KEY (eccc_id)
);
CREATE TABLE twnh_ecco (
    ecco_id   uuid,
    echh_id   uuid,
    echn_ecco varchar,
    newh_coun varchar,
    PRIMARY KEY (ecco_id)
);
CREATE TABLE twnh_eccr (
    eccr_id   uuid,
    echh_id   uuid,
    echn_crna varchar,
    echn_eccr varchar,
    newh_tica varchar,
    newh_tina varchar,
    PRIMARY KEY (eccr_id)
);
CREATE TABLE twnh_ecdo (
    ecdo_id   uuid,
    echh_id   uuid,
    newh_doct varchar,
    newh_dona varchar,
    echn_doct varchar,
    echn_dona varchar,
    PRIMARY KEY (ecdo_id)
);
CREATE TABLE twnh_ecef (
    ecef_id   uuid,
    ecef_type integer,
    echh_id   uuid,
    PRIMARY KEY (ecef_id)
);
CREATE TABLE twnh_ecft (
    ecft_id   uuid,
    echh_id   uuid,
    echs_id   uuid,
    ecrtp_id  uuid,
    newh_ftax varchar,
    PRIMARY KEY (ecft_id)
);
CREATE TABLE twnh_ecga (
    ecga_id   uuid,
    echh_id   uuid,
    echn_ecga varchar,
    echn_gana varchar,
    newh_guar varchar,
    newh_guna varchar,
    PRIMARY KEY (ecga_id)
);
CREATE TABLE twnh_echh (
    echh_id    uuid,
    apen_htls  varchar,
    apen_pass  varchar,
    apen_surl  varchar,
    apen_umap  integer,
    apen_user  varchar,
    askc_tout  integer,
    avai_mblq  integer,
    avai_mday  integer,
    avai_tout  integer,
    chai_code  varchar,
    chai_name  varchar,
    chho_name  varchar,
    claf_levl  integer,
    clas_tout  integer,
    cmdi_code  varchar,
    comm_retr  integer,
    date_frmt  varchar,
    ecex_lsty  integer,
    ecex_prty  integer,
    echh_adds  integer,
    echh_agen  varchar,
    echh_agna  varchar,
    echh_aidv  integer,
    echh_aitx  integer,
    echh_allo  varchar,
    echh_alna  varchar,
    echh_anpr  integer,
    echh_attm  integer,
    echh_caep  varchar(1),
    echh_caer  varchar(1),
    echh_ccdf  varchar(1),
    echh_ccit  integer,
    echh_cloud uuid,
    echh_comp  integer,
    echh_cpea  varchar(1),
    echh_cper  varchar(1),
    echh_crea  varchar(1),
    echh_crep  varchar(1),
    echh_dact  timestamp,
    echh_desc  varchar,
    echh_duse  varchar(1),
    echh_enpt  varchar,
    echh_entw  varchar,
    echh_fety  integer,
    echh_fixp  integer,
    echh_ftax  integer,
    echh_gdoc  integer,
    echh_geml  integer,
    echh_gpri  integer,
    echh_grup  integer,
    echh_lmod  timestamp,
    echh_mdnw  integer,
    echh_mpdf  varchar(1),
    echh_mpgr  varchar(1),
    echh_nrex  varchar(1),
    echh_nudo  varchar,
    echh_ocfr  varchar(1),
    echh_offs  varchar(1),
    echh_orme  varchar,
    echh_ormm  integer,
    echh_orna  varchar,
    echh_pare  uuid,
    echh_paym  integer,
    echh_payr  integer,
    echh_prad  numeric,
    echh_prch  numeric,
    echh_prty  integer,
    echh_rana  varchar,
    echh_rate  varchar,
    echh_reco  integer,
    echh_reex  integer,
    echh_refe  integer,
    echh_rocc  integer,
    echh_rofe  integer,
    echh_rosv  integer,
    echh_sale  varchar(1),
    echh_seme  varchar,
    echh_semm  integer,
    echh_sena  varchar,
    echh_spay  integer,
    echh_syty  integer,
    echh_tax   integer,
    echh_tido  varchar,
    echh_tina  varchar,
    echh_tise  varchar,
    echh_trag  integer,
    echh_ttax  integer,
    echh_twmv  integer,
    echh_twvr  integer,
    echh_uben  varchar,
    echh_uccm  integer,
    echh_udcm  integer,
    echh_uftx  integer,
    echh_unic  varchar,
    echh_uosv  integer,
    echh_utax  integer,
    echh_uttx  integer,
    echh_vouch integer,
    echn_chap  varchar,
    echn_ckey  varchar,
    echn_code  integer,
    echn_htlp  varchar,
    echn_htls  varchar,
    echn_pasp  varchar,
    echn_pass  varchar,
    echn_user  varchar,
    echn_usrp  varchar,
    ecsy_ecms  integer,
    ecsy_ecor  integer,
    enti_exre  varchar,
    enti_pric  varchar(1),
    eren_actn  integer,
    errp_actn  integer,
    ertp_actn  integer,
    expo_asyn  integer,
    expo_avail integer,
    expo_copy  varchar(1),
    expo_days  numeric,
    fill_gues  varchar(1),
    gser_tout  integer,
    gsum_tout  integer,
    hote_id    uuid,
    htls_acti  varchar(1),
    htls_cexp  varchar(1),
    htls_expo  varchar(1),
    htls_mail  varchar,
    htls_rese  varchar(1),
    impo_days  numeric,
    lang_code  varchar,
    mapc_tout  integer,
    mapg_tout  integer,
    paym_anna  varchar,
    paym_annu  varchar,
    paym_fona  varchar,
    paym_fore  varchar,
    paym_secc  varchar,
    paym_sena  varchar,
    paym_tico  varchar(1),
    pres_cout  integer,
    pres_tout  integer,
    pric_mblq  integer,
    pric_mday  integer,
    pric_tout  integer,
    push_asyn  varchar(1),
    push_sync  varchar(1),
    resc_tout  integer,
    rese_conf  integer,
    rese_delt  integer,
    rese_group varchar(1),
    rest_mblq  integer,
    rest_mday  integer,
    rest_tout  integer,
    sync_tout  integer,
    PRIMARY KEY (echh_id)
);
CREATE TABLE twnh_echn (
    echn_code numeric,
    echn_cexp varchar(1),
    echn_expo varchar(1),
    echn_name varchar,
    echn_rese varchar(1),
    PRIMARY KEY (echn_code)
);
CREATE TABLE twnh_echs (
    echs_id   uuid,
    echh_id   uuid,
    echs_chof varchar(1),
    echs_chrp varchar(1),
    echs_code varchar,
    echs_coof varchar(1),
    echs_cori varchar,
    echs_fhof integer,
    echs_fixp integer,
    echs_foof integer,
    echs_ftax integer,
    echs_geml integer,
    echs_ihof integer,
    echs_intf varchar(1),
    echs_invp integer,
    echs_ioof integer,
    echs_name varchar,
    echs_offs varchar(1),
    echs_rosv integer,
    echs_schn varchar,
    echs_tax  integer,
    echs_tina varchar,
    echs_tise varchar,
    echs_ttax integer,
    htls_enna varchar,
    htls_enti varchar,
    PRIMARY KEY (echs_id)
);
-- Columns in the order CWNHExportedClassifiers reads "SELECT *" by position.
CREATE TABLE twnh_ecld (
    ecld_id   uuid,
    echh_id   uuid,
    newh_tycl integer,
    newh_lmod timestamp,
    PRIMARY KEY (ecld_id)
);
CREATE TABLE twnh_eclg (
    echh_id   uuid,
    expo_days integer,
    PRIMARY KEY (echh_id)
);
CREATE TABLE twnh_ecmo (
    ecmo_id   uuid,
    echh_id   uuid,
    echn_ecmo varchar,
    newh_fona varchar,
    newh_fore varchar,
    newh_unmo varchar,
    PRIMARY KEY (ecmo_id)
);
CREATE TABLE twnh_ecms (
    ecms_id   uuid,
    echh_id   uuid,
    echn_ecms varchar,
    echn_ecna varchar,
    newh_ecms varchar,
    newh_ecna varchar,
    PRIMARY KEY (ecms_id)
);
CREATE TABLE twnh_ecor (
    ecor_id   uuid,
    echh_id   uuid,
    echn_ecna varchar,
    echn_ecor varchar,
    newh_ecna varchar,
    newh_ecor varchar,
    PRIMARY KEY (ecor_id)
);
CREATE TABLE twnh_ecpa (
    ecpa_id   uuid,
    echh_id   uuid,
    echn_ecmo varchar,
    echn_ecpa varchar,
    echn_mona varchar,
    echn_padd varchar,
    echn_pana varchar,
    newh_fona varchar,
    newh_fore varchar,
    newh_secc varchar,
    newh_sena varchar,
    newh_tico varchar(1),
    paym_type integer,
    PRIMARY KEY (ecpa_id)
);
CREATE TABLE twnh_ecpp (
    ecpp_id   uuid,
    echh_id   uuid,
    echn_afin varchar,
    echn_aini varchar,
    echn_ptna varchar,
    echn_ptyp varchar,
    ecpp_type integer,
    newh_tpna varchar,
    newh_tppe varchar,
    PRIMARY KEY (ecpp_id)
);
CREATE TABLE twnh_ecrp (
    ecrp_id   uuid,
    echn_ecrp varchar,
    ecrt_id   uuid,
    newh_mope varchar(1),
    PRIMARY KEY (ecrp_id)
);
CREATE TABLE twnh_ecrs (
    ecrs_id   uuid,
    ecft_id   uuid,
    echh_id   uuid,
    echs_id   uuid,
    ecrtp_id  uuid,
    newh_osrv varchar,
    PRIMARY KEY (ecrs_id)
);
CREATE TABLE twnh_ecrtp (
    ecrtp_id    uuid,
    echh_id     uuid,
    echn_aocu   integer,
    echn_cocu   integer,
    echn_ecmp   varchar,
    echn_ecrp   varchar,
    echn_ecrt   varchar,
    echn_exta   varchar(1),
    echn_extc   varchar(1),
    echn_maxa   integer,
    echn_maxc   integer,
    echn_mina   integer,
    echn_minc   integer,
    echn_mpna   varchar,
    echn_rpna   varchar,
    echn_rpty   integer,
    echn_rtna   varchar,
    echn_rurl   varchar,
    echs_id     uuid,
    ecrtp_avail varchar(1),
    ecrtp_ch    varchar,
    ecrtp_defa  varchar(1),
    ecrtp_expo  varchar,
    ecrtp_exre  varchar(1),
    ecrtp_pric  varchar(1),
    ecrtp_rese  varchar(1),
    ecrtp_sh    varchar,
    newh_agen   varchar,
    newh_agna   varchar,
    newh_allo   varchar,
    newh_alna   varchar,
    newh_dina   varchar,
    newh_divi   varchar,
    newh_enna   varchar,
    newh_enti   varchar,
    newh_mope   varchar,
    newh_oper   varchar,
    newh_opna   varchar,
    newh_pack   varchar,
    newh_pkna   varchar,
    newh_rana   varchar,
    newh_rate   varchar,
    newh_rona   varchar,
    newh_roty   varchar,
    newh_unmo   varchar,
    rese_ftax   integer,
    rese_osrv   integer,
    rese_supl   integer,
    rese_tax    integer,
    rese_ttax   integer,
    PRIMARY KEY (ecrtp_id)
);
CREATE TABLE twnh_ecsp (
    ecsp_id   uuid,
    echh_id   uuid,
    newh_sssp varchar,
    PRIMARY KEY (ecsp_id)
);
CREATE TABLE twnh_ecsr (
    ecsr_id   uuid,
    echh_id   uuid,
    echn_ecsr varchar,
    echn_srna varchar,
    newh_ecsr varchar,
    newh_srna varchar,
    PRIMARY KEY (ecsr_id)
);
CREATE TABLE twnh_ecsv (
    ecsv_id   uuid,
    dist_mope varchar,
    echh_id   uuid,
    echn_ecsv varchar,
    echn_svna varchar,
    ecsv_expo varchar(1),
    newh_diar varchar(1),
    newh_ecse varchar,
    newh_ecsv varchar,
    newh_mope varchar,
    newh_sena varchar,
    newh_svna varchar,
    newh_tico varchar,
    PRIMARY KEY (ecsv_id)
);
CREATE TABLE twnh_ecur (
    ecur_id   uuid,
    echh_id   uuid,
    ecur_type integer,
    ecur_url  varchar,
    PRIMARY KEY (ecur_id)
);
CREATE TABLE twnh_efil (
    efil_id   uuid,
    ecef_id   uuid,
    efil_valu varchar,
    efil_vana varchar,
    PRIMARY KEY (efil_id)
);
CREATE TABLE twnh_erch (
    erch_id   uuid,
    date_upda timestamp,
    echh_id   uuid,
    rese_cids varchar,
    rese_stat integer,
    rese_type integer,
    PRIMARY KEY (erch_id)
);
CREATE TABLE twnh_erep (
    erep_id   uuid,
    eres_id   uuid,
    movi_codi integer,
    movi_dare timestamp,
    movi_nudo varchar,
    movi_vdeb numeric,
    unmo_codi varchar,
    PRIMARY KEY (erep_id)
);
CREATE TABLE twnh_erep1 (
    echn_ecmo    varchar,
    echn_ident   varchar,
    echn_ptyp    varchar,
    erch_id      uuid,
    erep_eres_id uuid,
    erep_id      uuid,
    eres_id      uuid,
    newh_fore    varchar,
    newh_ityp    integer,
    newh_otyp    integer,
    newh_secc    varchar,
    newh_tico    varchar(1),
    newh_unmo    varchar,
    paym_refe    varchar,
    paym_valu    numeric,
    pms_ident    uuid
);
CREATE TABLE twnh_eres (
    eres_id   uuid,
    coun_idsc varchar,
    coun_nhcd varchar,
    cred_idsc varchar,
    cred_nhcd varchar,
    curr_idsc varchar,
    curr_nhcd varchar,
    date_upda timestamp,
    echh_id   uuid,
    echn_notc integer,
    echn_noti varchar,
    echn_nots varchar(1),
    enti_nhcd integer,
    erch_id   uuid,
    eres_addr varchar,
    eres_adul integer,
    eres_apel varchar,
    eres_cccv varchar,
    eres_ccex timestamp,
    eres_ccis varchar,
    eres_ccna varchar,
    eres_ccnu varchar,
    eres_ccsd timestamp,
    eres_chil integer,
    eres_chki timestamp,
    eres_chko timestamp,
    eres_comm varchar,
    eres_comp varchar,
    eres_errc integer,
    eres_errd varchar,
    eres_erro varchar,
    eres_mail varchar,
    eres_mnly varchar(1),
    eres_nome varchar,
    eres_tele varchar,
    eres_uccm integer,
    eres_urtm integer,
    eres_valu numeric,
    htls_idsc varchar,
    oper_nhcd integer,
    rate_nhcd integer,
    rese_cdnh varchar,
    rese_cids varchar,
    rese_gcnh varchar,
    rese_idnh varchar,
    rese_rcid varchar,
    rese_stat integer,
    rese_type integer,
    roty_idsc varchar,
    roty_nhcd varchar,
    rtpl_idsc varchar,
    rtpl_nhcd varchar,
    PRIMARY KEY (eres_id)
);
CREATE TABLE twnh_exch (
    exch_id    uuid,
    avail_from timestamp,
    avail_to   timestamp,
    echh_id    uuid,
    exch_avail varchar(1),
    exch_dutc  timestamp,
    exch_pric  varchar(1),
    exch_rest  varchar(1),
    exch_stat  integer,
    pric_from  timestamp,
    pric_to    timestamp,
    rest_from  timestamp,
    rest_to    timestamp,
    PRIMARY KEY (exch_id)
);
CREATE TABLE twnh_exco (
    exco_id   uuid,
    chmg_iden varchar,
    exco_cher varchar,
    exco_chst integer,
    exco_ding timestamp,
    exco_dutc timestamp,
    exco_stat integer,
    PRIMARY KEY (exco_id)
);
CREATE TABLE twnh_exdd (
    exdd_id  uuid,
    exhh_id  uuid,
    pms_agen varchar,
    pms_agna varchar,
    pms_allo varchar,
    pms_alna varchar,
    pms_dina varchar,
    pms_divi varchar,
    pms_enna varchar,
    pms_enti varchar,
    pms_mope varchar,
    pms_oper varchar,
    pms_opna varchar,
    pms_pack varchar,
    pms_pkna varchar,
    pms_rana varchar,
    pms_rate varchar,
    pms_rona varchar,
    pms_room varchar,
    pms_secc varchar,
    pms_sena varchar,
    pms_serv varchar,
    pms_svna varchar,
    PRIMARY KEY (exdd_id)
);
-- Columns in the order CWNHExportedClassifiers reads "SELECT *" by position.
CREATE TABLE twnh_exen (
    exen_id   uuid,
    echh_id   uuid,
    newh_code varchar,
    newh_lmod timestamp,
    newh_data varchar,
    echn_eccd varchar,
    exen_stat integer,
    PRIMARY KEY (exen_id)
);
CREATE TABLE twnh_exhh (
    exhh_id    uuid,
    echh_id    uuid,
    exhh_ding  timestamp,
    exhh_done  timestamp,
    exhh_from  timestamp,
    exhh_stat  integer,
    exhh_to    timestamp,
    exhh_type  integer,
    exrq_id    uuid,
    exsy_updt  uuid,
    lexrq_ding timestamp,
    pms_conf   varchar,
    pms_info   varchar,
    PRIMARY KEY (exhh_id)
);
CREATE TABLE twnh_exmg (
    exmg_id   uuid,
    chmg_iden varchar,
    exch_id   uuid,
    exmg_dutc timestamp,
    exmg_stat integer,
    PRIMARY KEY (exmg_id)
);
CREATE TABLE twnh_exrq (
    exrq_id   uuid,
    exrq_call timestamp,
    exrq_from timestamp,
    exrq_mhis varchar(1),
    exrq_pmsi varchar,
    exrq_to   timestamp,
    exsy_id   uuid,
    hote_id   uuid,
    PRIMARY KEY (exrq_id)
);
CREATE TABLE twnh_exsh (
    exsh_id uuid,
    exch_id uuid,
    exhh_id uuid,
    PRIMARY KEY (exsh_id)
);
CREATE TABLE twnh_exsy (
    exsy_id   uuid,
    echh_id   uuid,
    exsy_call timestamp,
    exsy_ding timestamp,
    exsy_done timestamp,
    exsy_from timestamp,
    exsy_pmsi varchar,
    exsy_stat integer,
    exsy_to   timestamp,
    exsy_updt uuid,
    PRIMARY KEY (exsy_id)
);
CREATE TABLE twnh_grup (
    grup_id   uuid,
    grup_code varchar,
    grup_name varchar,
    grup_pass varchar,
    nhcl_endp varchar,
    nhcl_pass varchar,
    nhcl_user varchar,
    PRIMARY KEY (grup_id)
);
CREATE TABLE twnh_hcond (
    hcond_id   uuid,
    hcond_file varchar,
    hcond_text varchar,
    hote_id    uuid,
    idio_iso   varchar,
    PRIMARY KEY (hcond_id)
);
CREATE TABLE twnh_hote (
    hote_id    uuid,
    docu_lang  varchar,
    grup_id    uuid,
    hote_adrs  varchar,
    hote_city  varchar,
    hote_code  varchar,
    hote_cont  varchar,
    hote_copo  varchar,
    hote_email varchar,
    hote_fax   varchar,
    hote_lati  numeric,
    hote_long  numeric,
    hote_naci  varchar,
    hote_name  varchar,
    hote_phone varchar,
    hote_shrt  varchar,
    hote_stat  varchar(1),
    hote_type  varchar(1),
    hote_url   varchar,
    hote_vali  integer,
    hote_wdty  integer,
    PRIMARY KEY (hote_id)
);
-- A hotel's PMS installation summary, outer-joined to the hotel channels by hotel and cmdi_code
-- (CWNHExportedClassifiers.GetDataToExport).
CREATE TABLE hotelhotelsummary (
    hote_id   uuid,
    cmdi_code varchar,
    hote_vali integer,
    hote_extn varchar
);
CREATE TABLE twnh_hown (
    hote_id       uuid,
    hote_agfid    varchar(1),
    hote_ched     integer,
    hote_deperr   varchar(1),
    hote_entfid   varchar,
    hote_hname    varchar,
    hote_maxad    integer,
    hote_maxch    integer,
    hote_maxro    integer,
    hote_payerr   varchar(1),
    hote_restoday varchar(1),
    hote_shhe     varchar(1),
    hote_tipv     varchar,
    origin_id     uuid,
    PRIMARY KEY (hote_id)
);
CREATE TABLE twnh_leres (
    leres_id     uuid,
    coun_idsc    varchar,
    coun_nhcd    varchar,
    cred_idsc    varchar,
    cred_nhcd    varchar,
    curr_idsc    varchar,
    curr_nhcd    varchar,
    date_upda    timestamp,
    echh_id      uuid,
    echn_ecmo    varchar,
    echn_ident   varchar,
    echn_notc    integer,
    echn_noti    varchar,
    echn_nots    varchar(1),
    echn_ptyp    varchar,
    enti_nhcd    integer,
    erch_id      uuid,
    erep_eres_id uuid,
    erep_id      uuid,
    eres_addr    varchar,
    eres_adul    integer,
    eres_apel    varchar,
    eres_cccv    varchar,
    eres_ccex    timestamp,
    eres_ccis    varchar,
    eres_ccna    varchar,
    eres_ccnu    varchar,
    eres_ccsd    timestamp,
    eres_chil    integer,
    eres_chki    timestamp,
    eres_chko    timestamp,
    eres_comm    varchar,
    eres_comp    varchar,
    eres_errc    integer,
    eres_errd    varchar,
    eres_erro    varchar,
    eres_id      uuid,
    eres_mail    varchar,
    eres_mnly    varchar(1),
    eres_nome    varchar,
    eres_tele    varchar,
    eres_uccm    integer,
    eres_urtm    integer,
    eres_valu    numeric,
    htls_idsc    varchar,
    newh_fore    varchar,
    newh_ityp    integer,
    newh_otyp    integer,
    newh_secc    varchar,
    newh_tico    varchar(1),
    newh_unmo    varchar,
    oper_nhcd    integer,
    paym_refe    varchar,
    paym_valu    numeric,
    pms_ident    uuid,
    rate_nhcd    integer,
    rese_cdnh    varchar,
    rese_cids    varchar,
    rese_gcnh    varchar,
    rese_idnh    varchar,
    rese_rcid    varchar,
    rese_stat    integer,
    rese_type    integer,
    roty_idsc    varchar,
    roty_nhcd    varchar,
    rtpl_idsc    varchar,
    rtpl_nhcd    varchar,
    PRIMARY KEY (leres_id)
);
CREATE TABLE twnh_lexch (
    lexch_id uuid,
    echh_id  uuid,
    exhh_id  uuid,
    exch_id    uuid,
    exch_dutc  timestamp,
    exch_stat  integer,
    exch_avail varchar(1),
    avail_from timestamp,
    avail_to   timestamp,
    exch_rest  varchar(1),
    rest_from  timestamp,
    rest_to    timestamp,
    exch_pric  varchar(1),
    pric_from  timestamp,
    pric_to    timestamp,
    exmg_id    uuid,
    chmg_iden  varchar,
    exmg_dutc  timestamp,
    exmg_stat  integer,
    exsh_id    uuid,
    exco_id    uuid,
    exco_dutc  timestamp,
    exco_chst  integer,
    exco_stat  integer,
    exco_cher  varchar,
    PRIMARY KEY (lexch_id)
);
CREATE TABLE twnh_lexrq (
    lexrq_id  uuid,
    echh_id   uuid,
    exhh_id   uuid,
    exrq_call timestamp,
    exsy_id   uuid,
    exsy_call timestamp,
    exsy_pmsi varchar,
    exsy_done timestamp,
    exsy_ding timestamp,
    exsy_stat integer,
    exsy_from timestamp,
    exsy_to   timestamp,
    exrq_id   uuid,
    hote_id   uuid,
    exrq_pmsi varchar,
    exrq_from timestamp,
    exrq_to   timestamp,
    exhh_type integer,
    exhh_ding timestamp,
    exhh_done timestamp,
    exhh_stat integer,
    exhh_from timestamp,
    exhh_to   timestamp,
    pms_info  varchar,
    pms_conf  varchar,
    exsy_updt uuid,
    exdd_id   uuid,
    pms_enti  varchar,
    pms_enna  varchar,
    pms_oper  varchar,
    pms_opna  varchar,
    pms_rate  varchar,
    pms_rana  varchar,
    pms_pack  varchar,
    pms_pkna  varchar,
    pms_allo  varchar,
    pms_alna  varchar,
    pms_room  varchar,
    pms_rona  varchar,
    pms_mope  varchar,
    pms_secc  varchar,
    pms_sena  varchar,
    pms_serv  varchar,
    pms_svna  varchar,
    pms_agen  varchar,
    pms_agna  varchar,
    PRIMARY KEY (lexrq_id)
);
CREATE TABLE twnh_mpsp (
    mpsp_id   uuid,
    ecrtp_id  uuid,
    newh_sssp varchar,
    PRIMARY KEY (mpsp_id)
);
CREATE TABLE twnh_olog (
    olog_id   uuid,
    date_upda timestamp,
    olog_desc varchar,
    olog_elid uuid,
    otyp_id   uuid,
    user_id   uuid,
    PRIMARY KEY (olog_id)
);
CREATE TABLE twnh_otyp (
    otyp_id   uuid,
    otyp_code varchar,
    otyp_desc varchar,
    PRIMARY KEY (otyp_id)
);
CREATE TABLE twnh_para (
    para_codi integer,
    book_ffrm varchar,
    book_frmt varchar,
    book_pags integer,
    book_rebp integer,
    delt_rowc integer,
    grup_id   uuid,
    para_vers varchar,
    rese_delt integer,
    serv_alrt integer,
    serv_frmt varchar,
    serv_pags integer,
    serv_rebp integer,
    updt_wsnh varchar(1),
    PRIMARY KEY (para_codi)
);
CREATE TABLE twnh_perm (
    perm_id uuid,
    acad_id uuid,
    user_id uuid,
    PRIMARY KEY (perm_id)
);
CREATE TABLE twnh_pull (
    pull_id   uuid,
    echh_id   uuid,
    pull_date timestamp,
    PRIMARY KEY (pull_id)
);
CREATE TABLE twnh_schn (
    schn_pk   uuid,
    cori_pk   uuid,
    schn_code varchar,
    schn_id   bigint,
    schn_name varchar,
    PRIMARY KEY (schn_pk)
);
CREATE TABLE twnh_scsp (
    scsp_id   uuid,
    echs_id   uuid,
    newh_sssp varchar,
    PRIMARY KEY (scsp_id)
);
CREATE TABLE twnh_serv (
    serv_id   uuid,
    echh_lmod timestamp,
    oper_asre varchar(1),
    oper_cnot varchar(1),
    oper_expo varchar(1),
    oper_mapp varchar(1),
    oper_rese varchar(1),
    oper_tadv varchar(1),
    serv_call timestamp,
    serv_iden varchar,
    serv_info varchar,
    serv_name varchar,
    serv_time integer,
    serv_type integer,
    serv_vers varchar,
    PRIMARY KEY (serv_id)
);
CREATE TABLE twnh_svhh (
    svhh_id uuid,
    echh_id uuid,
    serv_id varchar,
    PRIMARY KEY (svhh_id)
);
CREATE TABLE twnh_svhhex (
    svhhex_id uuid,
    echh_id   uuid,
    serv_id   varchar,
    PRIMARY KEY (svhhex_id)
);
CREATE TABLE twnh_svho (
    svho_id uuid,
    hote_id uuid,
    serv_id varchar,
    PRIMARY KEY (svho_id)
);
CREATE TABLE twnh_syac (
    syac_id   uuid,
    echh_id   uuid,
    echn_ecrp varchar,
    echn_ecrt varchar,
    expt_date timestamp,
    pms_close varchar(1),
    pms_qtty  integer,
    PRIMARY KEY (syac_id)
);
CREATE TABLE twnh_tare (
    tare_id     uuid,
    echh_id     uuid,
    end_date    timestamp,
    start_date  timestamp,
    tare_action integer,
    tare_chrs   varchar,
    tare_ding   timestamp,
    tare_done   timestamp,
    tare_email  varchar,
    tare_lang   varchar,
    tare_naci   varchar,
    tare_pmsid  varchar,
    tare_rcall  timestamp,
    tare_reid   varchar,
    tare_rqid   varchar,
    tare_state  integer,
    tare_type   integer,
    PRIMARY KEY (tare_id)
);
CREATE TABLE twnh_taref (
    end_date    timestamp,
    start_date  timestamp,
    tare_action integer,
    tare_chrs   varchar,
    tare_ding   timestamp,
    tare_done   timestamp,
    tare_email  varchar,
    tare_id     uuid,
    tare_lang   varchar,
    tare_naci   varchar,
    tare_pmsid  varchar,
    tare_rcall  timestamp,
    tare_reid   varchar,
    tare_rqid   varchar,
    tare_state  integer,
    tare_type   integer
);
CREATE TABLE twnh_user (
    user_id    uuid,
    grup_id    uuid,
    user_admn  varchar(1),
    user_code  varchar,
    user_name  varchar,
    user_pass  varchar,
    user_power varchar(1),
    user_stat  varchar(1),
    PRIMARY KEY (user_id)
);

CREATE INDEX twnh_ind_eres_chki ON twnh_eres (eres_chki);

-- Views read by the back office (016) --------------------------------------------------------
-- TIMELAST: minutes since the service's last call.
CREATE VIEW v_activityservices AS
SELECT s.serv_id, s.serv_name, s.serv_iden, s.serv_time, s.serv_info,
       s.oper_mapp, s.oper_rese, s.oper_asre, s.oper_cnot, s.oper_expo, s.oper_tadv,
       s.serv_call, s.echh_lmod, s.serv_vers, s.serv_type,
       LOCALTIMESTAMP(0) AS curr_date,
       trunc(extract(epoch FROM LOCALTIMESTAMP(0) - s.serv_call) / 60) AS timelast
  FROM twnh_serv s;

-- A hotel's or hotel channel's service per operation: 0 mappings (TWNH_SVHO), 1 reservations
-- (TWNH_SVHH), 2 availability export (TWNH_SVHHEX).
CREATE VIEW v_browsehoteserviceoper AS
SELECT a.id AS hoteserviceoper_id, g.grup_name, g.grup_id, g.grup_code, h.hote_id, h.hote_code, h.hote_name,
       e.echh_desc, a.oper, s.serv_id, s.serv_name, s.serv_iden, s.serv_time, s.serv_info, s.serv_call,
       s.echh_lmod, s.serv_vers, LOCALTIMESTAMP(0) AS curr_date, s.serv_type,
       trunc(extract(epoch FROM LOCALTIMESTAMP(0) - s.serv_call) / 60) AS timelast, e.echh_id
  FROM (SELECT svho_id AS id, 0 AS oper, serv_id, hote_id, NULL::uuid AS echh_id FROM twnh_svho
        UNION ALL
        SELECT svhh_id, 1, serv_id, NULL, echh_id FROM twnh_svhh
        UNION ALL
        SELECT svhhex_id, 2, serv_id, NULL, echh_id FROM twnh_svhhex) a
  LEFT JOIN twnh_echh e ON e.echh_id = a.echh_id
  LEFT JOIN twnh_hote h ON h.hote_id = COALESCE(a.hote_id, e.hote_id)
  LEFT JOIN twnh_grup g ON g.grup_id = h.grup_id
  LEFT JOIN twnh_serv s ON s.serv_iden = a.serv_id;

-- A booking (TWNH_ERCH) with its first element (TWNH_ERES), hotel channel, hotel and group.
CREATE VIEW v_bookings AS
SELECT c.erch_id, g.grup_name, g.grup_id, e.echn_code, e.echh_desc, e.echh_id, h.hote_id, h.hote_code,
       h.hote_name, c.date_upda AS datefrom, c.rese_cids, r.rese_cdnh, c.rese_stat AS state, c.rese_type,
       r.eres_errc, r.eres_erro, r.eres_errd, r.eres_nome, r.eres_apel, r.eres_chki, r.eres_chko
  FROM twnh_erch c
  JOIN twnh_echh e ON e.echh_id = c.echh_id
  JOIN twnh_hote h ON h.hote_id = e.hote_id
  LEFT JOIN twnh_grup g ON g.grup_id = h.grup_id
  LEFT JOIN LATERAL (SELECT * FROM twnh_eres x WHERE x.erch_id = c.erch_id ORDER BY x.eres_chki LIMIT 1) r ON TRUE;

-- An export request line (TWNH_EXHH) with its request (TWNH_EXRQ), PMS details (TWNH_EXDD),
-- hotel channel, hotel and group. The back office reads EXRQ_ORIG as a numeric origin code; no
-- table records where a request came from, so it is empty.
CREATE VIEW v_exportrequests AS
SELECT x.echh_id, q.exrq_id, q.exrq_call AS exrq_callfrom, q.exrq_call AS exrq_callto, CAST(NULL AS numeric) AS exrq_orig,
       x.exhh_type, q.exrq_from, q.exrq_to, x.exhh_id, x.exhh_stat, x.exhh_ding, x.exhh_done, q.exsy_id,
       q.exrq_pmsi, d.pms_enti, d.pms_enna, d.pms_oper, d.pms_opna, d.pms_rate, d.pms_rana, d.pms_pack,
       d.pms_pkna, d.pms_allo, d.pms_alna, d.pms_divi, d.pms_dina, d.pms_room, d.pms_rona, d.pms_mope,
       g.grup_name, e.echn_code, e.echh_desc, h.hote_name
  FROM twnh_exhh x
  JOIN twnh_exrq q ON q.exrq_id = x.exrq_id
  LEFT JOIN twnh_exdd d ON d.exhh_id = x.exhh_id
  LEFT JOIN twnh_echh e ON e.echh_id = x.echh_id
  LEFT JOIN twnh_hote h ON h.hote_id = e.hote_id
  LEFT JOIN twnh_grup g ON g.grup_id = h.grup_id;

-- The room type and rate mappings of the hotel channels.
CREATE VIEW v_mappings AS SELECT m.* FROM twnh_ecrtp m;

-- Data ----------------------------------------------------------------------------------------
-- The database version that the service compares with its own (GetDatabaseVersion reads the
-- first TWNH_PARA row's PARA_VERS; ECHNService.AreDatabaseVersionsCompatible compares it with
-- the text after the last ':' of the service assembly's Comments).
INSERT INTO twnh_para (para_codi, para_vers) VALUES (1, '1.0');
