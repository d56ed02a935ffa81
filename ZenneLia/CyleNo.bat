@echo off
cd /d "%~dp0"
CyleNo.exe
ScannerUIEnablerStop.exe
