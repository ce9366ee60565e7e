#!/usr/bin/env bash
# Starts the stand-ins for the servers the program calls (the SignalR hub, and the proxy that
# serves Baidu's OCR service and the SMS gateway), trusting the proxy's certificate first, then
# runs the given command with http_proxy, no_proxy and MONO_IOMAP set, and stops them after it.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=$here/out
mkdir -p "$out"
# Mono keeps trusted CAs by subject hash, so each new CA gets a subject of its own.
if [ ! -f "$out/server.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=Stand-in CA $(date +%s%N)" -keyout "$out/ca.key" -out "$out/ca.pem" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=aip.baidubce.com" -keyout "$out/server.key" -out "$out/server.csr" 2>/dev/null
  printf 'subjectAltName=DNS:aip.baidubce.com\n' > "$out/san.ext"
  openssl x509 -req -days 30 -in "$out/server.csr" -CA "$out/ca.pem" -CAkey "$out/ca.key" -CAcreateserial -extfile "$out/san.ext" -out "$out/server.pem" 2>/dev/null
fi
cert-sync --quiet --user "$out/ca.pem"
dotnet build "$here/Hub" -o "$out/hub" > "$out/hub-build.log"
export SMS_PHONE_FILE=$out/phone.txt
python3 "$here/proxy.py" 3128 "$out" "$SMS_PHONE_FILE" > "$out/proxy.log" 2>&1 &
proxy=$!
dotnet "$out/hub/Hub.dll" > "$out/hub.log" 2>&1 &
hub=$!
trap 'kill $proxy $hub 2>/dev/null' EXIT
for port in 3128 5000; do
  for i in $(seq 60); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
done
export http_proxy=http://127.0.0.1:3128 https_proxy=http://127.0.0.1:3128 no_proxy=127.0.0.1,localhost MONO_IOMAP=all
"$@"
