<?xml version="1.0" encoding="utf-8"?>
<!-- First stage of the form preview: the form XML of the editor becomes a plain list of
     controls (xforms), with defaults worked out and the text blocks of each view taken from the
     meta information. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:param name="today"/>
  <xsl:param name="now"/>
  <xsl:param name="metaxml"/>
  <xsl:param name="answersfromfield" select="'Answers from field'"/>

  <xsl:template match="/form">
    <xforms id="{attribute[@type='id']/expression}">
      <title><xsl:apply-templates select="attribute[@type='label']/expression"/></title>
      <xsl:apply-templates select="element"/>
    </xforms>
  </xsl:template>

  <xsl:template match="element[@type='group']">
    <group id="{attribute[@type='id']/expression}" level="{@level}">
      <xsl:if test="attribute[@type='expandable']/expression/@value='true'">
        <xsl:attribute name="expandable">true</xsl:attribute>
      </xsl:if>
      <xsl:if test="attribute[@type='show' or @type='shownot' or @type='hide' or @type='hidenot']">
        <xsl:attribute name="conditional">true</xsl:attribute>
      </xsl:if>
      <label><xsl:apply-templates select="attribute[@type='label']/expression"/></label>
      <xsl:apply-templates select="element"/>
    </group>
  </xsl:template>

  <xsl:template match="element[@type='textblock']">
    <text><xsl:apply-templates select="attribute[@type='label']/expression"/></text>
  </xsl:template>

  <xsl:template match="element[@type='question']">
    <xsl:variable name="id" select="attribute[@type='id']/expression"/>
    <xsl:choose>
      <xsl:when test="attribute[@type='view']">
        <xsl:variable name="view" select="attribute[@type='view']/expression"/>
        <textblocks id="{$id}" view="{$view}">
          <xsl:if test="attribute[@type='multiselect']"><xsl:attribute name="multiple">true</xsl:attribute></xsl:if>
          <xsl:call-template name="common"/>
          <xsl:for-each select="$metaxml/metainfo/views/view[@name=$view]/textblocks/textblock">
            <item value="{@value}" description="{@description}"><xsl:value-of select="@name"/></item>
          </xsl:for-each>
        </textblocks>
      </xsl:when>
      <xsl:when test="attribute[@type='values' or @type='valuesfromfield']">
        <select id="{$id}">
          <xsl:if test="attribute[@type='multiselect']"><xsl:attribute name="multiple">true</xsl:attribute></xsl:if>
          <xsl:if test="attribute[@type='radiobuttons']"><xsl:attribute name="radio">true</xsl:attribute></xsl:if>
          <xsl:call-template name="common"/>
          <xsl:for-each select="attribute[@type='values']/expression/item">
            <item><xsl:apply-templates select="expression"/></item>
          </xsl:for-each>
          <xsl:if test="attribute[@type='valuesfromfield']">
            <item><xsl:value-of select="$answersfromfield"/>: <xsl:apply-templates select="attribute[@type='valuesfromfield']/expression"/></item>
          </xsl:if>
        </select>
      </xsl:when>
      <xsl:otherwise>
        <input id="{$id}" type="{@answertype}">
          <xsl:if test="not(@answertype)"><xsl:attribute name="type">text</xsl:attribute></xsl:if>
          <xsl:call-template name="common"/>
        </input>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- Label, help text, flags and default answer shared by every question. -->
  <xsl:template name="common">
    <xsl:if test="attribute[@type='required']"><xsl:attribute name="required">true</xsl:attribute></xsl:if>
    <xsl:if test="attribute[@type='readonly']/expression/@value='true'"><xsl:attribute name="readonly">true</xsl:attribute></xsl:if>
    <xsl:for-each select="attribute[@type='integraldigits']/expression"><xsl:attribute name="integraldigits"><xsl:value-of select="@value"/></xsl:attribute></xsl:for-each>
    <xsl:for-each select="attribute[@type='decimaldigits']/expression"><xsl:attribute name="decimaldigits"><xsl:value-of select="@value"/></xsl:attribute></xsl:for-each>
    <label><xsl:apply-templates select="attribute[@type='label']/expression"/></label>
    <xsl:if test="attribute[@type='helptext']">
      <help><xsl:apply-templates select="attribute[@type='helptext']/expression"/></help>
    </xsl:if>
    <xsl:if test="attribute[@type='answer']">
      <answer><xsl:apply-templates select="attribute[@type='answer']/expression"/></answer>
    </xsl:if>
    <xsl:if test="attribute[@type='default']">
      <default><xsl:apply-templates select="attribute[@type='default']/expression"/></default>
    </xsl:if>
  </xsl:template>

  <xsl:template match="expression[@type='text']"><xsl:value-of select="."/></xsl:template>
  <xsl:template match="expression[@type='textwithfields']"><xsl:apply-templates select="item/expression"/></xsl:template>
  <xsl:template match="expression[@type='field']">[<xsl:value-of select="@set"/>.<xsl:value-of select="@name"/>]</xsl:template>
  <xsl:template match="expression[@type='number' or @type='bool']"><xsl:value-of select="@value"/></xsl:template>
  <xsl:template match="expression[@type='date' or @type='time']"><xsl:value-of select="."/></xsl:template>
  <xsl:template match="expression[@type='external']">
    <xsl:choose>
      <xsl:when test=".='today'"><xsl:value-of select="$today"/></xsl:when>
      <xsl:when test=".='now'"><xsl:value-of select="$now"/></xsl:when>
      <xsl:otherwise><xsl:value-of select="."/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <xsl:template match="expression[@type='list']">
    <xsl:for-each select="item/expression"><xsl:if test="position() &gt; 1">, </xsl:if><xsl:apply-templates select="."/></xsl:for-each>
  </xsl:template>
  <xsl:template match="expression[@type='text_block']"><xsl:value-of select="@name"/></xsl:template>
</xsl:stylesheet>
