<?xml version="1.0" encoding="utf-8"?>
<!-- Stored Procedure Scripts, Paging: one page of rows in primary key order (the first column when
     there is none); the input is a serialized CodeInfo of a table. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/*/Meta">
    <xsl:variable name="keys" select="Columns/Column[IsPrimaryKey='true'] | Columns/Column[1][not(../Column[IsPrimaryKey='true'])]"/>CREATE PROCEDURE [dbo].[<xsl:value-of select="Name"/>_Paging]
    @PageIndex int,
    @PageSize int
AS
SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY <xsl:for-each select="$keys">[<xsl:value-of select="Name"/>]<xsl:if test="position() != last()">, </xsl:if></xsl:for-each>) AS [RowNumber], * FROM [<xsl:value-of select="Name"/>]) AS [Paged]
WHERE [RowNumber] BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize</xsl:template>
  <xsl:template match="text()"/>
</xsl:stylesheet>
