#!/bin/sh
# Starts MariaDB if it is not running, then creates database $1 (testurls unless given) and
# the programs' user, and loads schema.sql into it. Run as root; safe to run again.
set -e
DB=${1:-testurls}
mariadb-admin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mariadb -e "CREATE DATABASE IF NOT EXISTS \`$DB\`;
  CREATE USER IF NOT EXISTS 'testurls'@'localhost' IDENTIFIED BY 'testurls';
  GRANT ALL ON \`$DB\`.* TO 'testurls'@'localhost';"
mariadb "$DB" < "$(dirname "$0")/schema.sql"
