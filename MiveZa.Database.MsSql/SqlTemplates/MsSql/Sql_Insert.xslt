<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Common.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">
    <xsl:variable name="cols" select="Columns/Column[AutoIncrement!='true' and IsComputed!='true']"/>INSERT INTO [<xsl:value-of select="Name"/>] (<xsl:for-each select="$cols">[<xsl:value-of select="Name"/>]<xsl:if test="position() != last()">, </xsl:if></xsl:for-each>)
VALUES (<xsl:for-each select="$cols">@<xsl:value-of select="Name"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each>)</xsl:template>
</xsl:stylesheet>
