-- Create a table
CREATE TABLE <schema_name, sysname, dbo>.<table_name, sysname, sample_table>
(
    <column1_name, sysname, c1> <column1_datatype, , int> NOT NULL
)
GO
