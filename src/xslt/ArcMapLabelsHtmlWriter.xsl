<?xml version="1.0" encoding="utf-8"?>
<!-- Label properties: whether each layer shows its labels, and its label classes and expressions. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="SysDate"/>
  <xsl:param name="SysTime"/>

  <xsl:template match="/XRayMap">
    <html>
      <head><title>Label Properties: <xsl:value-of select="@mapname"/></title></head>
      <body>
        <h1>Label Properties: <xsl:value-of select="@mapname"/></h1>
        <p><xsl:value-of select="concat(@mappath, ', ', $SysDate, ' ', $SysTime)"/></p>
        <xsl:apply-templates select="." mode="labels"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="XRayMap" mode="labels">
    <h2>Label Properties</h2>
    <table border="1">
      <tr><th>Layer</th><th>Labels On</th><th>Label Class</th><th>Expression</th></tr>
      <xsl:for-each select="Layers/Layer[@labels != '']">
        <tr>
          <td><xsl:value-of select="@layername"/></td>
          <td><xsl:value-of select="@labels"/></td>
          <td><xsl:value-of select="LabelClasses/LabelClass[1]/@name"/></td>
          <td><xsl:value-of select="LabelClasses/LabelClass[1]/@expression"/></td>
        </tr>
        <xsl:for-each select="LabelClasses/LabelClass[position() > 1]">
          <tr><td/><td/><td><xsl:value-of select="@name"/></td><td><xsl:value-of select="@expression"/></td></tr>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
