-- Four alarms of the BACnet protocol data service (service 2) for the example, as the Notification service would have
-- received them: two off-normal alarms and one return to normal that need an acknowledgement, and one event that
-- needs none. Running it again puts them back as they were.
INSERT INTO alarm (id, service_id, device_instance, device_name, object_mnemonic, object_name, time_stamp, message, to_state,
                   from_state, notification_type, notification_class, priority, ack_required)
VALUES (1, 2, 1001, 'AHU-1', 'AI1', 'Supply Air Temp', now() - interval '30 minutes', 'Supply air temperature high', 3, 0, 0, 1, 100, true),
       (2, 2, 1001, 'AHU-1', 'BV3', 'Fan Status', now() - interval '20 minutes', 'Supply fan failed', 2, 0, 0, 1, 50, true),
       (3, 2, 1002, 'VAV-2', 'AV4', 'Zone Temp', now() - interval '10 minutes', 'Zone temperature back to normal', 0, 3, 0, 1, 200, true),
       (4, 2, 1002, 'VAV-2', 'BI1', 'Door Contact', now() - interval '5 minutes', 'Door opened', 0, 0, 1, 2, 200, false)
ON CONFLICT (id) DO UPDATE SET time_stamp = excluded.time_stamp, ack_error = false, ack_time_user = '1753-01-01',
    ack_time_device = '1753-01-01', ack_sent_time = '1753-01-01';
DO $$ BEGIN PERFORM setval('alarm_id_seq', (SELECT max(id) FROM alarm)); END $$;
