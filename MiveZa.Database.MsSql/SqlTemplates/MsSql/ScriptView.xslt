<?xml version="1.0" encoding="utf-8"?>
<!-- The object's own definition, as the server holds it. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/ProgramScript"><xsl:value-of select="Script"/></xsl:template>
</xsl:stylesheet>
