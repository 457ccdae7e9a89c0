<?xml version="1.0" encoding="utf-8"?>
<!-- A procedure that runs the statement of Sql_Select.xslt. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Sql_Select.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE [<xsl:value-of select="Name"/>_Select]<xsl:call-template name="params"><xsl:with-param name="cols" select="Columns/Column[IsPrimaryKey='true']"/></xsl:call-template>
AS
<xsl:apply-imports/></xsl:template>
</xsl:stylesheet>
