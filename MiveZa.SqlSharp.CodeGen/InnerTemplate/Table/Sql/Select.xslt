<?xml version="1.0" encoding="utf-8"?>
<!-- A SELECT of all the table's columns (CodeInfo<Table>). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <xsl:template match="/*">SELECT <xsl:for-each select="Meta/Columns/Column">
      <xsl:if test="position() > 1">, </xsl:if>[<xsl:value-of select="Name" />]</xsl:for-each>
FROM [<xsl:value-of select="Meta/Name" />]
</xsl:template>
</xsl:stylesheet>
