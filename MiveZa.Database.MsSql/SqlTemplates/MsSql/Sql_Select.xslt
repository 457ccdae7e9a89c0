<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Common.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">SELECT <xsl:call-template name="columns"/> FROM [<xsl:value-of select="Name"/>]<xsl:call-template name="where"/>
  </xsl:template>
</xsl:stylesheet>
