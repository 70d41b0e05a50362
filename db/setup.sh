#!/bin/sh
# Installs and starts MariaDB, then makes the database, user and table that src/MySQL/MySQL.cs connects to.
set -e
cd "$(dirname "$0")"

if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

service mariadb start

mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS oubliette;
CREATE USER IF NOT EXISTS 'oubliette'@'127.0.0.1' IDENTIFIED BY '<password>';
GRANT ALL PRIVILEGES ON oubliette.* TO 'oubliette'@'127.0.0.1';
SQL
mariadb oubliette < schema.sql
