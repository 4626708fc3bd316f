-- The stats table that the start's version check (_Activate.注册) reads and updates.
-- It ships with no rows: the row with id 1 is what lets this version start.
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
