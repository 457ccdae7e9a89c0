<?xml version="1.0" encoding="utf-8"?>
<!-- Stored Procedure Scripts, Update (by primary key, the first column when there is none): the input is a serialized CodeInfo of a table. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/*/Meta">
    <xsl:variable name="cols" select="Columns/Column[IsComputed!='true']"/><xsl:variable name="keys" select="$cols[IsPrimaryKey='true'] | $cols[1][not(../Column[IsPrimaryKey='true'])]"/>CREATE PROCEDURE [dbo].[<xsl:value-of select="Name"/>_Update]<xsl:for-each select="$cols">&#10;    @<xsl:value-of select="Name"/><xsl:text> </xsl:text><xsl:value-of select="ColumnType"/><xsl:if test="position() != last()">,</xsl:if></xsl:for-each>
AS
UPDATE [<xsl:value-of select="Name"/>] SET <xsl:for-each select="$cols[AutoIncrement!='true' and count(. | $keys) != count($keys)]">[<xsl:value-of select="Name"/>] = @<xsl:value-of select="Name"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each>
WHERE <xsl:for-each select="$keys">[<xsl:value-of select="Name"/>] = @<xsl:value-of select="Name"/><xsl:if test="position() != last()"> AND </xsl:if></xsl:for-each>
</xsl:template>
  <xsl:template match="text()"/>
</xsl:stylesheet>
