#!/usr/bin/env bash
# Starts the local IMAP server (dovecot) on 127.0.0.1 from dovecot.conf and passwd beside this
# script. Idempotent: a running instance is left alone. QUADERIO_IMAP_DIR (state folder) and
# QUADERIO_IMAP_PORT (default 10143) may be set; the account is test@localhost / secret.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dir="${QUADERIO_IMAP_DIR:-/tmp/quaderio-imap}"
port="${QUADERIO_IMAP_PORT:-10143}"
if [ -f "$dir/run/master.pid" ] && kill -0 "$(cat "$dir/run/master.pid")" 2>/dev/null; then
  echo "dovecot already running on 127.0.0.1:$port"; exit 0
fi
if [ "$(id -u)" = 0 ]; then user=dovecot; group=dovecot; uid=65534; gid=65534
else user="$(id -un)"; group="$(id -gn)"; uid="$(id -u)"; gid="$(id -g)"; fi
mkdir -p "$dir/run" "$dir/state" "$dir/mail"
sed -e "s|@DIR@|$dir|g" -e "s|@PORT@|$port|g" -e "s|@USER@|$user|g" -e "s|@GROUP@|$group|g" \
    -e "s|@UID@|$uid|g" -e "s|@GID@|$gid|g" "$here/dovecot.conf" > "$dir/dovecot.conf"
cp "$here/passwd" "$dir/passwd"
chown "$uid:$gid" "$dir/mail"
chmod 755 "$dir" "$dir/state"
/usr/sbin/dovecot -c "$dir/dovecot.conf"
for i in 1 2 3 4 5 6 7 8 9 10; do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && { echo "dovecot listening on 127.0.0.1:$port"; exit 0; }
  sleep 0.5
done
echo "dovecot did not start, see $dir/dovecot.log" >&2; exit 1
