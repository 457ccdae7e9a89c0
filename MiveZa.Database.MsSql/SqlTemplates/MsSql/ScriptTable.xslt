<?xml version="1.0" encoding="utf-8"?>
<!-- The whole table: its columns, then what ScriptTable_Extend adds. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="ScriptTable_Basic.xslt"/>
  <xsl:import href="ScriptTable_Extend.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/">
    <xsl:for-each select="Table">
      <xsl:call-template name="basic"/>
      <xsl:text>;&#10;</xsl:text>
      <xsl:call-template name="extend"/>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
