-- The stats table that the start's version check (_Activate.注册) reads and updates.
-- It ships with one row, id 2, so that the check refuses through its own notice; the row with
-- id 1 is what lets this version start.
CREATE DATABASE IF NOT EXISTS stats_db;
CREATE TABLE IF NOT EXISTS stats_db.YoToPng (
  id INT NOT NULL DEFAULT 0,
  users INT NOT NULL DEFAULT 0,
  day_users INT NOT NULL DEFAULT 0,
  old_users INT NOT NULL DEFAULT 0,
  time VARCHAR(32) NOT NULL DEFAULT '',
  PRIMARY KEY (id)
);
CREATE USER IF NOT EXISTS 'yotopng'@'localhost' IDENTIFIED BY 'yotopng';
GRANT SELECT, INSERT, UPDATE, DELETE ON stats_db.* TO 'yotopng'@'localhost';
INSERT IGNORE INTO stats_db.YoToPng (id, users, day_users, old_users, time) VALUES (2, 0, 0, 0, '');
