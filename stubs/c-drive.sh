#!/bin/bash
# Stand-in for Windows' C: drive, then runs the installer (by default the one that `dotnet build` made).
# Mono reads C:\PrismaERP as ./C:\PrismaERP in System.IO, /PrismaERP in Process.Start and ./C:/PrismaERP
# as the child's folder: run from /PrismaERP with these two links, all are /PrismaERP.
set -e
exe=$(realpath "${1:-$(dirname "$0")/../bin/Debug/net48/PrismaERP_Setup.exe}")
mkdir -p /PrismaERP/C:
cd /PrismaERP
[ -e 'C:\PrismaERP' ] || ln -s . 'C:\PrismaERP'
[ -e C:/PrismaERP ] || ln -s /PrismaERP C:/PrismaERP
exec mono "$exe"
