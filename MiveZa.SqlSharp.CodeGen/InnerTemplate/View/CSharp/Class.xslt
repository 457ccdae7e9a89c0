<?xml version="1.0" encoding="utf-8"?>
<!-- A C# class with a property for each column of the view (CodeInfo<View>). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <xsl:variable name="types" select="'|bigint:long|int:int|smallint:short|tinyint:byte|bit:bool|decimal:decimal|numeric:decimal|money:decimal|smallmoney:decimal|float:double|real:float|date:DateTime|datetime:DateTime|datetime2:DateTime|smalldatetime:DateTime|datetimeoffset:DateTimeOffset|time:TimeSpan|uniqueidentifier:Guid|binary:byte[]|varbinary:byte[]|image:byte[]|timestamp:byte[]|'" />
  <xsl:template match="/*">using System;

/// &lt;summary&gt;<xsl:value-of select="Meta/Description" />&lt;/summary&gt;
public class <xsl:value-of select="Meta/Name" />
{
<xsl:for-each select="Meta/Columns/Column">
    <xsl:variable name="type" select="substring-before(substring-after($types, concat('|', DataType, ':')), '|')" />
    <xsl:text>    public </xsl:text>
    <xsl:value-of select="$type" />
    <xsl:if test="$type = ''">string</xsl:if>
    <xsl:if test="Nullable = 'true' and $type != '' and $type != 'byte[]'">?</xsl:if>
    <xsl:text> </xsl:text>
    <xsl:value-of select="Name" />
    <xsl:text> { get; set; }&#10;</xsl:text>
</xsl:for-each>}
</xsl:template>
</xsl:stylesheet>
