<?xml version="1.0" encoding="utf-8"?>
<!-- A procedure that runs the statement of Sql_Update.xslt. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Sql_Update.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE [<xsl:value-of select="Name"/>_Update]<xsl:call-template name="params"><xsl:with-param name="cols" select="Columns/Column[IsComputed!='true']"/></xsl:call-template>
AS
<xsl:apply-imports/></xsl:template>
</xsl:stylesheet>
