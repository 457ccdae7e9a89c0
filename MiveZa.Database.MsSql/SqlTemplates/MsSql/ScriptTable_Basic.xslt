<?xml version="1.0" encoding="utf-8"?>
<!-- CREATE TABLE with its columns only: types, identity, nullability and defaults. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Common.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table" name="basic">CREATE TABLE [<xsl:value-of select="Name"/>] (<xsl:for-each select="Columns/Column">
    [<xsl:value-of select="Name"/>] <xsl:call-template name="type"/>
      <xsl:if test="AutoIncrement='true'"> IDENTITY(1,1)</xsl:if>
      <xsl:choose><xsl:when test="Nullable='true'"> NULL</xsl:when><xsl:otherwise> NOT NULL</xsl:otherwise></xsl:choose>
      <xsl:if test="string(DefaultValue)"> CONSTRAINT [DF_<xsl:value-of select="../../Name"/>_<xsl:value-of select="Name"/>] DEFAULT (<xsl:value-of select="DefaultValue"/>)</xsl:if>
      <xsl:if test="position() != last()">,</xsl:if>
    </xsl:for-each>
)</xsl:template>
</xsl:stylesheet>
