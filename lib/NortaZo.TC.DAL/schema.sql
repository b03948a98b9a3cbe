-- The TotalControl site database (PostgreSQL) and the rows a new site starts with.
-- Loaded into a fresh database by scripts/postgres.sh DBNAME.

-- The site's settings: one row.
CREATE TABLE site (
    site_name text NOT NULL,
    anonymous_access boolean NOT NULL,
    inactivity_seconds integer NOT NULL,
    header_visible boolean NOT NULL,
    footer_visible boolean NOT NULL,
    menu_visible boolean NOT NULL,
    page_display_type integer NOT NULL,          -- PageDisplayType: 0 Flash, 1 HTML5
    user_may_override_renderer boolean NOT NULL,
    show_help_button boolean NOT NULL,
    show_minimal_status_icons boolean NOT NULL
);

-- The TORDAVEX services of the site; service_type is TORDAVEXServiceType.
CREATE TABLE service (
    id integer PRIMARY KEY,
    name text NOT NULL,
    service_type integer NOT NULL,
    ip_address text NOT NULL,
    port integer NOT NULL
);

-- Security groups; rank: 0 read-only, 1 contributor, 2 web administrator, 3 administrator.
CREATE TABLE web_group (
    id serial PRIMARY KEY,
    name text NOT NULL UNIQUE,
    rank integer NOT NULL
);

-- The modules a group is granted; module is TCModules: 1 Reporting, 2 Trend, 3 ConfigurationTrend, 4 AlarmViewer, 5 Schedules.
CREATE TABLE group_module (
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    module integer NOT NULL,
    PRIMARY KEY (group_id, module)
);

-- Web users; pwd_hash is SqlServerSecurityData.HashText of the password; default_page 0 is the site default.
CREATE TABLE web_user (
    id serial PRIMARY KEY,
    user_name text NOT NULL UNIQUE,
    first_name text,
    last_name text,
    pwd_hash bytea NOT NULL,
    pwd_expires date NOT NULL,
    default_page integer NOT NULL DEFAULT 0
);

CREATE TABLE user_group (
    user_id integer NOT NULL REFERENCES web_user ON DELETE CASCADE,
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    PRIMARY KEY (user_id, group_id)
);

-- Published graphic pages (~/sites/<database>/<id>.aspx) and the folders of the navigation tree;
-- display_type overrides the site's page_display_type.
CREATE TABLE page (
    id integer PRIMARY KEY,
    title text NOT NULL,
    parent_id integer REFERENCES page,
    folder boolean NOT NULL DEFAULT false,
    display_type integer
);

-- The pages and folders a group may open.
CREATE TABLE group_page (
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    page_id integer NOT NULL REFERENCES page ON DELETE CASCADE,
    PRIMARY KEY (group_id, page_id)
);

-- Kiosks: a client address that cycles through its pages, each shown display_time seconds.
CREATE TABLE kiosk (
    id serial PRIMARY KEY,
    address text NOT NULL UNIQUE,
    display_time integer NOT NULL DEFAULT 30
);

CREATE TABLE kiosk_page (
    kiosk_id integer NOT NULL REFERENCES kiosk ON DELETE CASCADE,
    page_id integer NOT NULL REFERENCES page ON DELETE CASCADE,
    position integer NOT NULL DEFAULT 0,
    PRIMARY KEY (kiosk_id, page_id)
);

-- A new site.
INSERT INTO site VALUES ('TotalControl Site', false, 1200, true, true, true, 1, true, true, false);

INSERT INTO service VALUES
    (1, 'System Monitor (SME)', 7, '127.0.0.1', 5101),
    (2, 'BACnet protocol data service', 1, '127.0.0.1', 5102),
    (3, 'KMD protocol data service', 2, '127.0.0.1', 5103),
    (4, 'Notification', 3, '127.0.0.1', 5104),
    (5, 'Trend', 4, '127.0.0.1', 5105),
    (6, 'Protocol Gateway', 5, '127.0.0.1', 5106);

INSERT INTO web_group (name, rank) VALUES ('Administrators', 3), ('Operators', 1), ('Viewers', 0), ('Anonymous', 0);

INSERT INTO group_module
    SELECT g.id, m.module FROM web_group g, (VALUES (1), (2), (3), (4), (5)) AS m(module) WHERE g.name = 'Administrators'
    UNION ALL SELECT g.id, m.module FROM web_group g, (VALUES (1), (2), (4), (5)) AS m(module) WHERE g.name IN ('Operators', 'Viewers')
    UNION ALL SELECT g.id, 2 FROM web_group g WHERE g.name = 'Anonymous';

-- The administrator account: user admin, password tcadmin.
INSERT INTO web_user (user_name, first_name, last_name, pwd_hash, pwd_expires)
    VALUES ('admin', 'Site', 'Administrator', decode('cf066aaed5c63a21998dd9f7abfd854e83b7a89d79f5f0b09a529a294dcc3f57', 'hex'), '2099-12-31');

INSERT INTO user_group SELECT u.id, g.id FROM web_user u, web_group g WHERE u.user_name = 'admin' AND g.name = 'Administrators';
