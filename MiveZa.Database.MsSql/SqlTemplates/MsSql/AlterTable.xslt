<?xml version="1.0" encoding="utf-8"?>
<!-- Brings each column of an existing table to the type and nullability the Table holds. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Common.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">
    <xsl:variable name="table" select="Name"/>
    <xsl:for-each select="Columns/Column[AutoIncrement!='true' and IsComputed!='true']">ALTER TABLE [<xsl:value-of select="$table"/>] ALTER COLUMN [<xsl:value-of select="Name"/>] <xsl:call-template name="type"/>
      <xsl:choose><xsl:when test="Nullable='true'"> NULL</xsl:when><xsl:otherwise> NOT NULL</xsl:otherwise></xsl:choose>;
</xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
