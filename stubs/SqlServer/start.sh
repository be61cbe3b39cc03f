#!/bin/bash
# Starts the SQL Server stand-in: MariaDB on 127.0.0.1 (if it isn't running), a login and a database
# for the programs, and the TDS listener (SqlServer.exe) in the background. Prints the connection
# string that System.Data.SqlClient programs use. Safe to run again: what already runs is kept.
# Environment: SQLSERVER_PORT (1433), SQLSERVER_USER (sa), SQLSERVER_PASSWORD (StandIn-1),
# SQLSERVER_DATABASE (standin), MARIADB_PORT (3306).
set -e
here="$(cd "$(dirname "$0")" && pwd)"
port="${SQLSERVER_PORT:-1433}"
user="${SQLSERVER_USER:-sa}"
password="${SQLSERVER_PASSWORD:-StandIn-1}"
database="${SQLSERVER_DATABASE:-standin}"
mariadb_port="${MARIADB_PORT:-3306}"

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    # lower_case_table_names: table names ignore case, as they do on SQL Server.
    nohup mariadbd-safe --bind-address=127.0.0.1 --port="$mariadb_port" --lower-case-table-names=1 \
        >/tmp/mariadb-standin.log 2>&1 &
    for i in $(seq 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 0.5; done
    mariadb-admin ping --silent >/dev/null
fi

mariadb -uroot <<SQL
CREATE DATABASE IF NOT EXISTS \`$database\`;
CREATE USER IF NOT EXISTS '$user'@'%' IDENTIFIED BY '$password';
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$password';
GRANT ALL PRIVILEGES ON *.* TO '$user'@'%' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO '$user'@'localhost' WITH GRANT OPTION;
SQL

if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    exe="$here/bin/Debug/net48/SqlServer.exe"
    if [ ! -f "$exe" ]; then
        dotnet build "$here/SqlServer.csproj" -nologo -v q -clp:ErrorsOnly >&2
    fi
    # Runs from a copy, so that a later build may overwrite bin/ while the listener runs.
    run="${TMPDIR:-/tmp}/sqlserver-standin-$port"
    rm -rf "$run" && mkdir -p "$run" && cp "$(dirname "$exe")"/* "$run"/
    nohup mono "$run/SqlServer.exe" "$port" "127.0.0.1:$mariadb_port" >"$run.log" 2>&1 &
    for i in $(seq 60); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.5; done
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || { cat "$run.log" >&2; exit 1; }
fi

echo "Data Source=127.0.0.1,$port;Initial Catalog=$database;User ID=$user;Password=$password"
