@echo off
cd /d "@@INSTALLDIR@@"
start "" "@@INSTALLDIR@@\ScannerUIEnabler.exe"
