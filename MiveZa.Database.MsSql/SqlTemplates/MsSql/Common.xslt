<?xml version="1.0" encoding="utf-8"?>
<!-- Pieces shared by the MsSql templates; the input is a serialized Table. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template name="type">
    <xsl:choose>
      <xsl:when test="string(ColumnType)"><xsl:value-of select="ColumnType"/></xsl:when>
      <xsl:otherwise><xsl:value-of select="DataType"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <xsl:template name="columns">
    <xsl:for-each select="Columns/Column">[<xsl:value-of select="Name"/>]<xsl:if test="position() != last()">, </xsl:if></xsl:for-each>
  </xsl:template>
  <xsl:template name="where">
    <xsl:for-each select="Columns/Column[IsPrimaryKey='true']">
      <xsl:choose><xsl:when test="position() = 1">&#10;WHERE </xsl:when><xsl:otherwise> AND </xsl:otherwise></xsl:choose>[<xsl:value-of select="Name"/>] = @<xsl:value-of select="Name"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="params">
    <xsl:param name="cols"/>
    <xsl:for-each select="$cols">&#10;    @<xsl:value-of select="Name"/><xsl:text> </xsl:text><xsl:call-template name="type"/><xsl:if test="position() != last()">,</xsl:if></xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
