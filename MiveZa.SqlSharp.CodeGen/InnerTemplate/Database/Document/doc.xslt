<?xml version="1.0" encoding="utf-8"?>
<!-- Schema documentation: the input is a serialized CodeMeta of a table list, or the CodeInfo of a
     database; the KeyImage option is the path of the picture that marks primary key columns. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:variable name="key" select="/*/Options/OutputOption[Name='KeyImage']/Value"/>
  <xsl:template match="/">
    <html>
      <head><title>Schema Document</title></head>
      <body>
        <xsl:for-each select="/*/Meta/Table | /*/Meta/Tables/Table">
          <h2><xsl:value-of select="Name"/></h2>
          <p><xsl:value-of select="Description"/></p>
          <table border="1" cellspacing="0" cellpadding="3">
            <tr><th>Key</th><th>Column</th><th>Type</th><th>Nullable</th><th>Default</th><th>Description</th></tr>
            <xsl:for-each select="Columns/Column">
              <tr>
                <td><xsl:if test="IsPrimaryKey='true'"><img src="{$key}" alt="PK"/></xsl:if></td>
                <td><xsl:value-of select="Name"/></td>
                <td><xsl:value-of select="ColumnType"/></td>
                <td><xsl:if test="Nullable='true'">Yes</xsl:if></td>
                <td><xsl:value-of select="DefaultValue"/></td>
                <td><xsl:value-of select="Description"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
