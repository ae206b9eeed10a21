#!/bin/bash
# Stand-in for the PriveBex SQL Server database: installs and starts MariaDB from Debian's packages,
# creates the database PriveBex and its user, and loads the schema. Running it again is harmless.
set -e
cd "$(dirname "$0")/.."

if [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    setsid /usr/sbin/mariadbd --user=mysql >/tmp/mariadbd.log 2>&1 < /dev/null &
    for i in $(seq 60); do
        mariadb-admin ping >/dev/null 2>&1 && break
        sleep 1
    done
    mariadb-admin ping
fi

mariadb -e "CREATE DATABASE IF NOT EXISTS PriveBex;
    CREATE USER IF NOT EXISTS 'priveBex'@'localhost' IDENTIFIED BY 'priveBex';
    GRANT ALL PRIVILEGES ON PriveBex.* TO 'priveBex'@'localhost';"
mariadb PriveBex < src/PriveBex.MDToPayroll_BelviriaImplementation/Database/schema.sql
