<?xml version="1.0" encoding="utf-8"?>
<!-- What a table has beside its columns: primary key, foreign keys, indexes, descriptions. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table" name="extend">
    <xsl:variable name="table" select="Name"/>
    <xsl:if test="Columns/Column[IsPrimaryKey='true']">ALTER TABLE [<xsl:value-of select="$table"/>] ADD CONSTRAINT [PK_<xsl:value-of select="$table"/>] PRIMARY KEY (<xsl:for-each select="Columns/Column[IsPrimaryKey='true']">[<xsl:value-of select="Name"/>]<xsl:if test="position() != last()">, </xsl:if></xsl:for-each>);
</xsl:if>
    <xsl:for-each select="ForeignKeys/ForeignKey">ALTER TABLE [<xsl:value-of select="$table"/>] ADD CONSTRAINT [<xsl:value-of select="Name"/>] FOREIGN KEY ([<xsl:value-of select="ColumnName"/>]) REFERENCES [<xsl:value-of select="RefTableName"/>] ([<xsl:value-of select="RefColumnName"/>]);
</xsl:for-each>
    <xsl:for-each select="Indices/Index[IsPrimaryKey!='true']">CREATE <xsl:if test="IsUnique='true'">UNIQUE </xsl:if>INDEX [<xsl:value-of select="Name"/>] ON [<xsl:value-of select="$table"/>] (<xsl:for-each select="Columns/IndexColumn">[<xsl:value-of select="Name"/>] <xsl:value-of select="SortDirectionText"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each>);
</xsl:for-each>
    <xsl:if test="string(Description)">EXECUTE sp_addextendedproperty N'MS_Description', N'<xsl:value-of select="Description"/>', N'user', N'dbo', N'table', N'<xsl:value-of select="$table"/>', NULL, NULL;
</xsl:if>
    <xsl:for-each select="Columns/Column[string(Description)]">EXECUTE sp_addextendedproperty N'MS_Description', N'<xsl:value-of select="Description"/>', N'user', N'dbo', N'table', N'<xsl:value-of select="$table"/>', N'column', N'<xsl:value-of select="Name"/>';
</xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
