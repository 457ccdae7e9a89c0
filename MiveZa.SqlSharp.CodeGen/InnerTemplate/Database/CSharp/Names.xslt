<?xml version="1.0" encoding="utf-8"?>
<!-- The names of the database's tables, views and procedures as C# constants (CodeInfo<Database>). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" />
  <xsl:template match="/*">public static class <xsl:value-of select="Meta/Name" />Names
{
    public static class Tables
    {
<xsl:apply-templates select="Meta/Tables/Table" />    }

    public static class Views
    {
<xsl:apply-templates select="Meta/Views/View" />    }

    public static class Procedures
    {
<xsl:apply-templates select="Meta/Procedures/ProgramScript" />    }
}
</xsl:template>
  <xsl:template match="*">        public const string <xsl:value-of select="Name" /> = "<xsl:value-of select="Name" />";
</xsl:template>
</xsl:stylesheet>
