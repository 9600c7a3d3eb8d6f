#!/usr/bin/env bash
# Run harness: runs a command inside the network namespace "vera" with the stand-in controller
# (controller.py) beside it, so the SSDP multicast and every request stay on this machine.
# Makes the namespace when it is missing (as root): lo up with multicast and the 239.0.0.0/8
# route, a veth pair up (Mono counts the network as available only with one), and a hosts file
# that points the locator and forward-server names at 127.0.0.1.
# Usage: bash stubs/vera.sh COMMAND [ARGS...]
set -eu
here=$(cd "$(dirname "$0")" && pwd)
ip netns list | grep -qw vera || ip netns add vera
ip -n vera link set lo multicast on
ip -n vera link set lo up
ip -n vera route replace 239.0.0.0/8 dev lo
ip -n vera link show vera0 >/dev/null 2>&1 || ip -n vera link add vera0 type veth peer name vera1
ip -n vera link set vera0 up
ip -n vera link set vera1 up
mkdir -p /etc/netns/vera
echo "127.0.0.1 localhost sta1.mios.com fwd1.mios.com fwd2.mios.com" > /etc/netns/vera/hosts

log=$(mktemp)
ip netns exec vera python3 "$here/controller.py" 2>"$log" &
controller=$!
trap 'kill $controller; rm -f "$log"' EXIT
for i in $(seq 1 100); do
    grep -q ready "$log" && break
    kill -0 $controller || { cat "$log"; exit 1; }
    sleep 0.1
done
ip netns exec vera "$@"
