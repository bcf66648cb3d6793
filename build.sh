#!/usr/bin/env bash
# ./build.sh test   builds the solution and runs the tests
# ./build.sh start  starts MariaDB, the stand-in server of stubs/ and the host
set -euo pipefail
cd "$(dirname "$0")"

database() {
  if ! mysqladmin ping --silent 2>/dev/null; then
    (mysqld_safe --user=mysql >/tmp/compliance-mysqld.log 2>&1 &)
    for _ in $(seq 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
  fi
  mysql -e "CREATE USER IF NOT EXISTS 'compliance'@'localhost' IDENTIFIED BY 'compliance';
            CREATE USER IF NOT EXISTS 'compliance'@'127.0.0.1' IDENTIFIED BY 'compliance';
            GRANT ALL PRIVILEGES ON *.* TO 'compliance'@'localhost';
            GRANT ALL PRIVILEGES ON *.* TO 'compliance'@'127.0.0.1';"
}

case "${1:-}" in
  test)
    database
    dotnet test Compliance.slnx
    ;;
  start)
    database
    dotnet build Compliance.slnx
    dotnet run --no-build --project stubs/StandInServer -- --urls http://127.0.0.1:5099 &
    trap 'kill %1' EXIT
    dotnet run --no-build --project host -- --urls http://127.0.0.1:5000
    ;;
  *)
    echo "usage: $0 test|start" >&2; exit 2
    ;;
esac
