-- H0407MT: masters read by the transfer-slip screen, and the slip rows it writes.
CREATE TABLE bumon (
    kaisya integer NOT NULL, cd integer NOT NULL, nm text NOT NULL,
    sirtax integer NOT NULL DEFAULT 0,  -- 仕入税区分 0 課税非込, 1 課税込, 2 非課税
    ikubn integer NOT NULL DEFAULT 0, deldate integer NOT NULL DEFAULT 0,
    PRIMARY KEY (kaisya, cd));
CREATE TABLE syohn (
    kaisya integer NOT NULL, tenpo integer NOT NULL, cd bigint NOT NULL, nm text NOT NULL,
    bumon integer NOT NULL, sirtax integer NOT NULL DEFAULT 9,  -- 9: 部門の税区分
    setkub integer NOT NULL DEFAULT 0,
    dkin numeric NOT NULL DEFAULT 0, dkins numeric NOT NULL DEFAULT 0,
    ukin numeric NOT NULL DEFAULT 0, ukins numeric NOT NULL DEFAULT 0,
    zkosu numeric NOT NULL DEFAULT 0, itak integer NOT NULL DEFAULT 0, siire integer NOT NULL DEFAULT 0,
    maker integer NOT NULL DEFAULT 0, deldate integer NOT NULL DEFAULT 0,
    PRIMARY KEY (kaisya, tenpo, cd));
CREATE TABLE zaiko (
    kaisya integer NOT NULL, tenpo integer NOT NULL, cd bigint NOT NULL, zkosu numeric NOT NULL,
    PRIMARY KEY (kaisya, tenpo, cd));
CREATE TABLE setbara (
    kaisya integer NOT NULL, setcd bigint NOT NULL, baracd bigint NOT NULL, kosu numeric NOT NULL,
    PRIMARY KEY (kaisya, setcd, baracd));
CREATE TABLE taxrate (
    kaisya integer NOT NULL, bumon integer NOT NULL, sdate integer NOT NULL, rate numeric NOT NULL,
    PRIMARY KEY (kaisya, bumon, sdate));
-- 振替伝票明細: bgyo 0 は明細行、1 以上はセット商品のバラ行
CREATE TABLE idot (
    kaisya integer NOT NULL, tenpo integer NOT NULL, s_date integer NOT NULL, kubn integer NOT NULL,
    aten integer NOT NULL, ddate integer NOT NULL, denp integer NOT NULL,
    line integer NOT NULL, bgyo integer NOT NULL, jan bigint NOT NULL, mkubn integer NOT NULL,
    tanto bigint NOT NULL, siire integer NOT NULL, maker integer NOT NULL, bumon integer NOT NULL,
    abumon integer NOT NULL, itak integer NOT NULL, taxkubn integer NOT NULL, kosu numeric NOT NULL,
    dkin numeric NOT NULL, dkins numeric NOT NULL, ukin numeric NOT NULL, ukins numeric NOT NULL,
    dkei numeric NOT NULL, dkeis numeric NOT NULL, ukei numeric NOT NULL, ukeis numeric NOT NULL,
    frkubn integer NOT NULL, skubn integer NOT NULL, zkosin integer NOT NULL, ndate integer NOT NULL,
    err integer NOT NULL, memo text NOT NULL, denpr integer NOT NULL,
    PRIMARY KEY (kaisya, tenpo, denp, line, bgyo));
