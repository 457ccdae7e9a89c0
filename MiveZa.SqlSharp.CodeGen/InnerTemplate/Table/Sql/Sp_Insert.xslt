<?xml version="1.0" encoding="utf-8"?>
<!-- Stored Procedure Scripts, Insert: the input is a serialized CodeInfo of a table. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/*/Meta">
    <xsl:variable name="cols" select="Columns/Column[AutoIncrement!='true' and IsComputed!='true']"/>CREATE PROCEDURE [dbo].[<xsl:value-of select="Name"/>_Insert]<xsl:for-each select="$cols">&#10;    @<xsl:value-of select="Name"/><xsl:text> </xsl:text><xsl:value-of select="ColumnType"/><xsl:if test="position() != last()">,</xsl:if></xsl:for-each>
AS
INSERT INTO [<xsl:value-of select="Name"/>] (<xsl:for-each select="$cols">[<xsl:value-of select="Name"/>]<xsl:if test="position() != last()">, </xsl:if></xsl:for-each>)
VALUES (<xsl:for-each select="$cols">@<xsl:value-of select="Name"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each>)</xsl:template>
  <xsl:template match="text()"/>
</xsl:stylesheet>
