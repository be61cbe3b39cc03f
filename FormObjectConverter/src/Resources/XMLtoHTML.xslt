<?xml version="1.0" encoding="utf-8"?>
<!-- Text block preview: the XML of a text block (root tbk) becomes an HTML page; paragraphs stay
     paragraphs, images are taken from the resources folder. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8"/>
  <xsl:param name="readonly" select="'y'"/>
  <xsl:param name="resources"/>

  <xsl:template match="/">
    <html>
      <head><title><xsl:value-of select="*/@name"/></title></head>
      <body>
        <xsl:if test="$readonly='y'"><xsl:attribute name="class">readonly</xsl:attribute></xsl:if>
        <xsl:apply-templates select="*"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="tbk">
    <div class="textblock">
      <xsl:if test="@name"><h1><xsl:value-of select="@name"/></h1></xsl:if>
      <xsl:apply-templates/>
    </div>
  </xsl:template>

  <xsl:template match="p|para|paragraph"><p><xsl:apply-templates/></p></xsl:template>
  <xsl:template match="b|i|u|br|ul|ol|li|table|tr|td|th">
    <xsl:element name="{local-name()}"><xsl:apply-templates/></xsl:element>
  </xsl:template>
  <xsl:template match="img|image"><img src="{$resources}/{@src}" alt="{@alt}"/></xsl:template>
  <xsl:template match="field">[<xsl:value-of select="@set"/>.<xsl:value-of select="@name"/>]</xsl:template>
  <xsl:template match="*"><div class="{local-name()}"><xsl:apply-templates/></div></xsl:template>
</xsl:stylesheet>
