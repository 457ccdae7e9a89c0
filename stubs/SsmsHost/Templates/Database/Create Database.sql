-- Create a database
CREATE DATABASE <Database_Name, sysname, Database_Name>
GO
