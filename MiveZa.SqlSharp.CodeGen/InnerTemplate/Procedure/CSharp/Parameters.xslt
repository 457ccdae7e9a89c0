<?xml version="1.0" encoding="utf-8"?>
<!-- The SqlParameters to call the procedure with (its parameters, ArrayOfSpParameter). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <xsl:variable name="types" select="'|bigint:BigInt|datetime:DateTime|datetime2:DateTime2|datetimeoffset:DateTimeOffset|nchar:NChar|ntext:NText|nvarchar:NVarChar|smalldatetime:SmallDateTime|smallint:SmallInt|smallmoney:SmallMoney|tinyint:TinyInt|uniqueidentifier:UniqueIdentifier|varbinary:VarBinary|varchar:VarChar|'" />
  <xsl:template match="/*">var parameters = new[]
{
<xsl:for-each select="SpParameter">
    <xsl:variable name="type" select="substring-before(substring-after($types, concat('|', DataType, ':')), '|')" />
    <xsl:text>    new SqlParameter("</xsl:text>
    <xsl:value-of select="Name" />
    <xsl:text>", SqlDbType.</xsl:text>
    <xsl:value-of select="$type" />
    <xsl:if test="$type = ''">
      <xsl:value-of select="concat(translate(substring(DataType, 1, 1), 'abcdefghijklmnopqrstuvwxyz', 'ABCDEFGHIJKLMNOPQRSTUVWXYZ'), substring(DataType, 2))" />
    </xsl:if>
    <xsl:if test="Size > 0">, <xsl:value-of select="Size" /></xsl:if>
    <xsl:text>)</xsl:text>
    <xsl:if test="DataType = 'decimal' or Direction != 'Input'">
      <xsl:text> { </xsl:text>
      <xsl:if test="DataType = 'decimal'">Precision = <xsl:value-of select="Precision" />, Scale = <xsl:value-of select="Scale" /></xsl:if>
      <xsl:if test="Direction != 'Input'"><xsl:if test="DataType = 'decimal'">, </xsl:if>Direction = ParameterDirection.<xsl:value-of select="Direction" /></xsl:if>
      <xsl:text> }</xsl:text>
    </xsl:if>
    <xsl:text>,&#10;</xsl:text>
</xsl:for-each>};
</xsl:template>
</xsl:stylesheet>
