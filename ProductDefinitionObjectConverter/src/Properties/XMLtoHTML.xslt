<?xml version="1.0" encoding="utf-8"?>
<!-- Turns a textblock (tbk) into the HTML page of its preview: each paragraph-level element
     becomes a paragraph holding its text. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="readonly"/>
  <xsl:param name="resources"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="*/@name"/></title>
      </head>
      <body>
        <xsl:for-each select="*/*">
          <p><xsl:value-of select="."/></p>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
