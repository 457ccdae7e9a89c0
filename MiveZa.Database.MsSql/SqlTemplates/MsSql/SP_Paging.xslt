<?xml version="1.0" encoding="utf-8"?>
<!-- A procedure that runs the statement of Sql_Paging.xslt. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Sql_Paging.xslt"/>
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE [<xsl:value-of select="Name"/>_Paging]&#10;    @PageIndex int,&#10;    @PageSize int
AS
<xsl:apply-imports/></xsl:template>
</xsl:stylesheet>
