<?xml version="1.0" encoding="utf-8"?>
<!-- Second stage of the form preview: the xforms list of the first stage becomes an HTML page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8"/>
  <xsl:param name="mode" select="'questions'"/>
  <xsl:param name="stylesheet"/>
  <xsl:param name="commonscript"/>
  <xsl:param name="contextscript"/>
  <xsl:param name="base"/>
  <xsl:param name="SelectedParagraphs" select="'Selected paragraphs'"/>
  <xsl:param name="AvailableParagraphs" select="'Available paragraphs'"/>
  <xsl:param name="LeftRightArrowHelp"/>
  <xsl:param name="UpDownArrowHelp"/>
  <xsl:param name="PreviewButton" select="'Preview'"/>
  <xsl:param name="ClearSelection" select="'Clear'"/>

  <xsl:template match="/xforms">
    <html>
      <head>
        <title><xsl:value-of select="title"/></title>
        <base href="{$base}"/>
        <link rel="stylesheet" type="text/css" href="{$stylesheet}"/>
        <script type="text/javascript" src="{$commonscript}"></script>
        <script type="text/javascript" src="{$contextscript}"></script>
      </head>
      <body class="{$mode}">
        <h1><xsl:value-of select="title"/></h1>
        <form id="{@id}">
          <xsl:apply-templates select="group|input|select|textblocks|text"/>
        </form>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="group">
    <fieldset id="{@id}" class="group level{@level}">
      <xsl:if test="@conditional"><xsl:attribute name="class">group conditional level<xsl:value-of select="@level"/></xsl:attribute></xsl:if>
      <legend><xsl:value-of select="label"/></legend>
      <xsl:apply-templates select="group|input|select|textblocks|text"/>
    </fieldset>
  </xsl:template>

  <xsl:template match="text">
    <p class="text"><xsl:value-of select="."/></p>
  </xsl:template>

  <xsl:template name="label">
    <label for="{@id}"><xsl:value-of select="label"/><xsl:if test="@required"> *</xsl:if></label>
    <xsl:if test="help"><div class="help"><xsl:value-of select="help"/></div></xsl:if>
  </xsl:template>

  <xsl:template match="input">
    <div class="question">
      <xsl:call-template name="label"/>
      <input id="{@id}" name="{@id}" value="{default}">
        <xsl:attribute name="type">
          <xsl:choose>
            <xsl:when test="@type='bool'">checkbox</xsl:when>
            <xsl:otherwise>text</xsl:otherwise>
          </xsl:choose>
        </xsl:attribute>
        <xsl:attribute name="class"><xsl:value-of select="@type"/></xsl:attribute>
        <xsl:if test="@type='bool' and default='true'"><xsl:attribute name="checked">checked</xsl:attribute></xsl:if>
        <xsl:if test="@readonly"><xsl:attribute name="readonly">readonly</xsl:attribute></xsl:if>
        <xsl:if test="@integraldigits"><xsl:attribute name="maxlength"><xsl:value-of select="@integraldigits + @decimaldigits + 2"/></xsl:attribute></xsl:if>
      </input>
    </div>
  </xsl:template>

  <xsl:template match="select[@radio or @multiple]">
    <div class="question">
      <xsl:call-template name="label"/>
      <xsl:variable name="id" select="@id"/>
      <xsl:variable name="kind"><xsl:choose><xsl:when test="@multiple">checkbox</xsl:when><xsl:otherwise>radio</xsl:otherwise></xsl:choose></xsl:variable>
      <xsl:for-each select="item">
        <div class="option"><input type="{$kind}" name="{$id}" value="{.}"/><xsl:value-of select="."/></div>
      </xsl:for-each>
    </div>
  </xsl:template>

  <xsl:template match="select">
    <div class="question">
      <xsl:call-template name="label"/>
      <select id="{@id}" name="{@id}">
        <xsl:for-each select="item"><option><xsl:value-of select="."/></option></xsl:for-each>
      </select>
    </div>
  </xsl:template>

  <xsl:template match="textblocks">
    <div class="question textblocks">
      <xsl:call-template name="label"/>
      <table>
        <tr><th><xsl:value-of select="$AvailableParagraphs"/></th><th></th><th><xsl:value-of select="$SelectedParagraphs"/></th></tr>
        <tr>
          <td>
            <select id="{@id}_available" size="6">
              <xsl:if test="@multiple"><xsl:attribute name="multiple">multiple</xsl:attribute></xsl:if>
              <xsl:for-each select="item"><option value="{@value}" title="{@description}"><xsl:value-of select="."/></option></xsl:for-each>
            </select>
          </td>
          <td title="{$LeftRightArrowHelp}">&#8594;<br/>&#8592;</td>
          <td><select id="{@id}" name="{@id}" size="6" title="{$UpDownArrowHelp}"></select></td>
        </tr>
      </table>
      <button type="button"><xsl:value-of select="$PreviewButton"/></button>
      <button type="button"><xsl:value-of select="$ClearSelection"/></button>
    </div>
  </xsl:template>
</xsl:stylesheet>
