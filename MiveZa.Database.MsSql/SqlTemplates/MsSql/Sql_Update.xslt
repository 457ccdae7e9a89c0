<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Common.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">UPDATE [<xsl:value-of select="Name"/>] SET <xsl:for-each select="Columns/Column[AutoIncrement!='true' and IsComputed!='true' and IsPrimaryKey!='true']">[<xsl:value-of select="Name"/>] = @<xsl:value-of select="Name"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each>
    <xsl:call-template name="where"/>
  </xsl:template>
</xsl:stylesheet>
