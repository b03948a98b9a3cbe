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

-- Web users; pwd_hash is a random 16-byte salt followed by the 32-byte PBKDF2 (HMAC-SHA256, 100000 iterations) with
-- that salt of SqlServerSecurityData.HashText of the password; default_page 0 is the site default.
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

-- The administrator account: user Admin, password tcadmin (stored with its own salt, as pwd_hash says).
INSERT INTO web_user (user_name, first_name, last_name, pwd_hash, pwd_expires)
    VALUES ('Admin', 'Site', 'Administrator', decode('98c2dc42698b8f9efabbbd579f0c7377f0ad015a598a921392bf8fc06c7c5de40e4f6b43076be1da72fab69e8c20d796', 'hex'), '2099-12-31');

INSERT INTO user_group SELECT u.id, g.id FROM web_user u, web_group g WHERE u.user_name = 'Admin' AND g.name = 'Administrators';

-- audit log
-- Audit log entries (parent_id NULL) and their details (parent_id: the entry); module is TordavexModule; service_id is
-- the service an entry is about (NULL for the portal's own). Details keep the time of their entry.
CREATE TABLE audit_log (
    id serial PRIMARY KEY,
    parent_id integer REFERENCES audit_log ON DELETE CASCADE,
    log_time timestamp NOT NULL,
    module integer NOT NULL,
    user_name text NOT NULL,
    service_id integer REFERENCES service ON DELETE SET NULL,
    device_name text,
    object_name text,
    message text NOT NULL
);
CREATE INDEX audit_log_time ON audit_log (log_time, id);
CREATE INDEX audit_log_parent ON audit_log (parent_id);

-- user administration
-- A web user's security question (question_id: its index in the portal's question list) and answer (hashed as pwd_hash).
ALTER TABLE web_user ADD COLUMN question_id integer, ADD COLUMN answer_hash bytea;

-- The groups whose users the web administrators of a group may manage.
CREATE TABLE permitted_group (
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    permitted_group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    PRIMARY KEY (group_id, permitted_group_id)
);

-- reports: all-point snapshots and report export settings
-- Where the all-point snapshot of each protocol data service stands (state: AllPointReportState) and when it is taken:
-- schedule_weekly true with schedule_day the day of the week (0 Sunday), false with the day of the month; NULL: no schedule.
CREATE TABLE all_point_report (
    service_id integer PRIMARY KEY REFERENCES service,
    state integer NOT NULL DEFAULT 0,
    error text NOT NULL DEFAULT '',
    percent integer NOT NULL DEFAULT 0,
    report_date timestamp,
    schedule_weekly boolean,
    schedule_day integer,
    schedule_hour integer,
    schedule_minute integer
);

-- The BACnet objects of a service's last snapshot: object_id is the mnemonic (AV1), priority_array the 16 command
-- priorities (NULL where relinquished), run_time the elapsed active time in seconds (NULL where not kept).
CREATE TABLE bacnet_all_point (
    service_id integer NOT NULL,
    device_instance integer NOT NULL,
    device_name text NOT NULL,
    object_id text NOT NULL,
    object_name text NOT NULL,
    present_value text,
    out_of_service boolean NOT NULL DEFAULT false,
    priority_array text[],
    run_time integer
);

-- The KMD points of a service's last snapshot: point_type is KMDObjectType (35 input, 36 output, 37 variable, ...),
-- point_id the mnemonic (INPUT1).
CREATE TABLE kmd_all_point (
    service_id integer NOT NULL,
    device_instance integer NOT NULL,
    device_name text NOT NULL,
    point_type integer NOT NULL,
    point_id text NOT NULL,
    point_name text NOT NULL,
    present_value text,
    units text,
    manual boolean NOT NULL DEFAULT false,
    decommissioned boolean NOT NULL DEFAULT false
);

-- What may be exported from each report: flags is ReportExportFlags (1 Excel, 2 PDF, 4 Word, 8 CSV, 16 trend viewer).
CREATE TABLE report_export (
    report text PRIMARY KEY,
    flags integer NOT NULL
);

INSERT INTO report_export VALUES ('Alarm', 7), ('Audit Log', 15), ('BACnet All Point', 7), ('BACnet Out of Service', 7),
    ('BACnet Override', 7), ('BACnet Runtime', 7), ('KMD All Point', 7), ('KMD Decommission', 7), ('KMD Manual', 7), ('Trend', 23);

-- trends
-- Trends: trend_type is TORDAVEXTrendType, value_type BACstac_Data_Type of the samples (0 not set), property_type the
-- BACstac_Property_ID trended. Trends logged in a device (types 2, 4, 6, 8) are uploaded from the trend log object
-- device_trend_object_id of device device_trend_device_id through the protocol data service service_id.
CREATE TABLE ts_trend (
    trend_id serial PRIMARY KEY,
    name text NOT NULL,
    service_id integer NOT NULL REFERENCES service,
    device_id bigint NOT NULL DEFAULT 0,
    device_trend_device_id integer NOT NULL DEFAULT 0,
    device_trend_object_id integer NOT NULL DEFAULT 0,
    trend_type smallint NOT NULL,
    property_type integer NOT NULL DEFAULT 85,
    value_type integer NOT NULL DEFAULT 0,
    store_cov boolean NOT NULL DEFAULT false,
    enabled boolean NOT NULL DEFAULT true
);

CREATE TABLE ts_group_category (
    id serial PRIMARY KEY,
    category_name text NOT NULL UNIQUE
);

-- Trend groups; their trends share the y axis from low_value to high_value (equal values: fitted to the data).
CREATE TABLE ts_group (
    group_id serial PRIMARY KEY,
    name text NOT NULL,
    title text NOT NULL,
    high_value double precision NOT NULL,
    low_value double precision NOT NULL,
    cat_id integer NOT NULL REFERENCES ts_group_category ON DELETE CASCADE
);

-- The trends of a group, drawn in color (ARGB); with use_custom_y a trend has its own y axis and title.
CREATE TABLE ts_group_trend (
    group_id integer NOT NULL REFERENCES ts_group ON DELETE CASCADE,
    trend_id integer NOT NULL REFERENCES ts_trend ON DELETE CASCADE,
    color integer NOT NULL,
    use_custom_y boolean NOT NULL,
    title text,
    high_value double precision,
    low_value double precision,
    PRIMARY KEY (group_id, trend_id)
);

-- Trend groups hidden from the users of a security group.
CREATE TABLE ts_trend_user_group (
    trend_group_id integer NOT NULL REFERENCES ts_group ON DELETE CASCADE,
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    PRIMARY KEY (trend_group_id, group_id)
);

-- The samples by value type: analog, enumerated and binary (the state's number), integer, bit strings ("1,0,0,1").
CREATE TABLE ts_data_analog (trend_id integer NOT NULL REFERENCES ts_trend ON DELETE CASCADE, time_stamp timestamp NOT NULL, value double precision NOT NULL);
CREATE TABLE ts_data_enum (trend_id integer NOT NULL REFERENCES ts_trend ON DELETE CASCADE, time_stamp timestamp NOT NULL, value integer NOT NULL);
CREATE TABLE ts_data_integer (trend_id integer NOT NULL REFERENCES ts_trend ON DELETE CASCADE, time_stamp timestamp NOT NULL, value integer NOT NULL);
CREATE TABLE ts_data_data (trend_id integer NOT NULL REFERENCES ts_trend ON DELETE CASCADE, time_stamp timestamp NOT NULL, value text NOT NULL);
CREATE INDEX ts_data_analog_time ON ts_data_analog (trend_id, time_stamp);
CREATE INDEX ts_data_enum_time ON ts_data_enum (trend_id, time_stamp);
CREATE INDEX ts_data_integer_time ON ts_data_integer (trend_id, time_stamp);
CREATE INDEX ts_data_data_time ON ts_data_data (trend_id, time_stamp);

-- The devices the protocol data services reach, as the services found them (service_id: the BACnet service or KMD network).
CREATE TABLE device (
    service_id integer NOT NULL REFERENCES service,
    instance_id bigint NOT NULL,
    name text,
    vendor_id integer NOT NULL DEFAULT 0,
    model text,
    firmware text,
    apdu_size integer NOT NULL DEFAULT 480,
    PRIMARY KEY (service_id, instance_id)
);

-- The trend viewer's time axis shows 24-hour times.
ALTER TABLE site ADD COLUMN trend_time_24h boolean NOT NULL DEFAULT false;

-- alarms
-- Alarms the Notification service received: from device device_instance on network network of the protocol data
-- service service_id. States, event and notification types are BACnet's numbers (a KMD alarm's to_state is its
-- KmdEventState). Times not come are 1753-01-01 (Constants.MIN_DATETIME): ack_time_user when the user acknowledged or
-- dismissed the alarm, ack_time_device when the device confirmed the acknowledgement, ack_sent_time when it was sent.
CREATE TABLE alarm (
    id serial PRIMARY KEY,
    service_id integer NOT NULL REFERENCES service,
    network integer NOT NULL DEFAULT 0,
    device_instance integer NOT NULL,
    device_name text,
    object_mnemonic text NOT NULL,
    object_name text,
    time_stamp timestamp NOT NULL,
    message text NOT NULL,
    to_state integer NOT NULL DEFAULT 0,
    from_state integer NOT NULL DEFAULT 0,
    event_type integer NOT NULL DEFAULT 0,
    notification_type integer NOT NULL DEFAULT 0,
    notification_class integer NOT NULL DEFAULT 0,
    priority integer NOT NULL DEFAULT 0,
    process_id integer NOT NULL DEFAULT 0,
    ack_required boolean NOT NULL DEFAULT false,
    ack_error boolean NOT NULL DEFAULT false,
    ack_time_user timestamp NOT NULL DEFAULT '1753-01-01',
    ack_time_device timestamp NOT NULL DEFAULT '1753-01-01',
    ack_sent_time timestamp NOT NULL DEFAULT '1753-01-01'
);

-- The parameters of the event an alarm reports (BACnet conditional event parameters).
CREATE TABLE alarm_event_parameter (
    alarm_id integer NOT NULL REFERENCES alarm ON DELETE CASCADE,
    name text NOT NULL,
    value text NOT NULL
);

-- Notification classes whose alarms the users of a security group don't see.
CREATE TABLE group_hidden_notification_class (
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    notification_class integer NOT NULL,
    PRIMARY KEY (group_id, notification_class)
);

-- The alarms user uid sees; given the arrays, only those of the devices (service_ids[i], networks[i], devices[i]).
CREATE FUNCTION user_alarm(uid integer, service_ids integer[] DEFAULT NULL, networks integer[] DEFAULT NULL, devices integer[] DEFAULT NULL)
    RETURNS SETOF alarm AS $$
    SELECT * FROM alarm a
    WHERE NOT EXISTS (SELECT 1 FROM user_group ug JOIN group_hidden_notification_class h ON h.group_id = ug.group_id
                      WHERE ug.user_id = $1 AND h.notification_class = a.notification_class)
      AND ($2 IS NULL OR EXISTS (SELECT 1 FROM unnest($2, $3, $4) f(s, n, d)
                                 WHERE a.service_id = f.s AND a.network = f.n AND a.device_instance = f.d))
$$ LANGUAGE sql STABLE;

-- The alarms as AlarmViewerDataSet.AlarmQuickView has them.
CREATE VIEW alarm_quick_view AS SELECT id AS "ID", time_stamp AS "BACTimeStamp", message AS "Message", message AS "DecodedAlarmMessage",
    device_name AS "DeviceName", coalesce(device_name || ' ', '') || '(DEV' || device_instance || ')' AS "DeviceNameAndMnemonic",
    object_name AS "ObjectName", coalesce(object_name || ' ', '') || '(' || object_mnemonic || ')' AS "ObjectNameAndMnemonic",
    object_mnemonic AS "ObjectMnemonic", device_instance AS "DeviceInstance", to_state AS "ToState", from_state AS "FromState",
    event_type AS "EventType", notification_type AS "NotificationType", notification_class AS "NotificationClass", priority AS "Priority",
    process_id AS "ProcessID", ack_required AS "AckRequired", ack_error AS "AckError", ack_time_user AS "AckTimeUser",
    ack_time_device AS "AckTimeDevice", ack_sent_time AS "AckSentTime"
    FROM alarm;

-- web service
-- The protocol data service of bindings that name no service (service id 0).
ALTER TABLE site ADD COLUMN default_service_id integer REFERENCES service;
UPDATE site SET default_service_id = 2;

-- Virtual schedules: a schedule the portal shows, kept in one or more BACnet schedule objects; the master object is
-- the one it is read from.
CREATE TABLE virtual_schedule (
    id serial PRIMARY KEY,
    name text NOT NULL
);

CREATE TABLE schedule_object (
    virtual_schedule_id integer NOT NULL REFERENCES virtual_schedule ON DELETE CASCADE,
    master boolean NOT NULL DEFAULT false,
    service_id integer NOT NULL REFERENCES service,
    device_id bigint NOT NULL,
    object_id bigint NOT NULL,
    object_name text NOT NULL DEFAULT '',
    PRIMARY KEY (virtual_schedule_id, service_id, device_id, object_id)
);

-- Timed overrides of points (one per binding of a service), run by the Protocol Gateway's process agent: value written
-- at priority from start_time (1753-01-01: at once) to stop_time (9999-12-31: no end), then restore_value (for
-- properties other than the present value); data_type is BACstac_Data_Type or KMDDataType, service_type TORDAVEXServiceType.
CREATE TABLE timed_override (
    id serial PRIMARY KEY,
    tooltip text NOT NULL,
    service_type integer NOT NULL,
    service_id integer NOT NULL REFERENCES service,
    binding text NOT NULL,
    start_time timestamp NOT NULL,
    stop_time timestamp NOT NULL,
    is_timed boolean NOT NULL,
    value text NOT NULL,
    priority smallint NOT NULL,
    restore_value text NOT NULL,
    data_type integer NOT NULL,
    UNIQUE (service_id, binding)
);

-- pc-based schedules
-- A PC-based schedule is a virtual schedule the Protocol Gateway's process agent runs: it writes logic_string=value
-- (a binding and a value) as protocol_type (TORDAVEXProtocolType) data of data_type (BACstac_Data_Type or KMDDataType).
CREATE TABLE pc_schedule (
    virtual_schedule_id integer PRIMARY KEY REFERENCES virtual_schedule ON DELETE CASCADE,
    protocol_type integer NOT NULL,
    data_type integer NOT NULL,
    logic_string text NOT NULL
);

-- The processes of the Protocol Gateway's process agent: a PC-based schedule's appointments each begin
-- (schedule_item_type 0) and end (1) with a process run at execute_time between start_date and end_date.
CREATE TABLE integration_process (
    id serial PRIMARY KEY,
    name text NOT NULL,
    enabled boolean NOT NULL,
    start_date timestamp NOT NULL,
    end_date timestamp NOT NULL,
    execute_time timestamp NOT NULL,
    retry_count_input integer NOT NULL,
    retry_count_output integer NOT NULL,
    trigger_alarm boolean NOT NULL,
    logic_string text NOT NULL,
    period bigint NOT NULL,
    period_type integer NOT NULL,
    process_type integer NOT NULL,
    schedule_item_type integer NOT NULL,
    protocol_type integer NOT NULL,
    data_type integer NOT NULL,
    schedule_id integer NOT NULL REFERENCES virtual_schedule ON DELETE CASCADE
);

-- schedules
-- The folders of the schedule tree.
CREATE TABLE schedule_category (
    id serial PRIMARY KEY,
    name text NOT NULL
);

-- A virtual schedule's folder (none: unassigned), the time-value pairs a day and the exceptions its objects hold at
-- most, and its kind: schedule_type is TORDAVEXScheduleType (0 BACnet, 1 KMD weekly, 2 KMD annual, 3 PC-based).
ALTER TABLE virtual_schedule ADD COLUMN category_id integer REFERENCES schedule_category ON DELETE SET NULL,
    ADD COLUMN num_tv integer NOT NULL DEFAULT 6, ADD COLUMN num_exc integer NOT NULL DEFAULT 4,
    ADD COLUMN schedule_type integer NOT NULL DEFAULT 0;

-- A KMD schedule object is on a network of the KMD protocol data service (service_id).
ALTER TABLE schedule_object ADD COLUMN network integer NOT NULL DEFAULT 0;

-- Virtual schedules hidden from the users of a security group.
CREATE TABLE schedule_user_group (
    virtual_schedule_id integer NOT NULL REFERENCES virtual_schedule ON DELETE CASCADE,
    group_id integer NOT NULL REFERENCES web_group ON DELETE CASCADE,
    PRIMARY KEY (virtual_schedule_id, group_id)
);
