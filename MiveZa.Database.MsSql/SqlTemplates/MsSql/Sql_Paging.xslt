<?xml version="1.0" encoding="utf-8"?>
<!-- One page of rows in primary key order (the first column when there is none). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Common.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">
    <xsl:variable name="keys" select="Columns/Column[IsPrimaryKey='true']"/>SELECT <xsl:call-template name="columns"/> FROM (SELECT ROW_NUMBER() OVER (ORDER BY <xsl:choose>
      <xsl:when test="$keys"><xsl:for-each select="$keys">[<xsl:value-of select="Name"/>]<xsl:if test="position() != last()">, </xsl:if></xsl:for-each></xsl:when>
      <xsl:otherwise>[<xsl:value-of select="Columns/Column[1]/Name"/>]</xsl:otherwise>
    </xsl:choose>) AS [RowNumber], * FROM [<xsl:value-of select="Name"/>]) AS [Paged]
WHERE [RowNumber] BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize</xsl:template>
</xsl:stylesheet>
