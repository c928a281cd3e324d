<?xml version="1.0" encoding="utf-8"?>
<!-- Layer properties: each layer's name, type, representation, description, credits and fields. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="SysDate"/>
  <xsl:param name="SysTime"/>

  <xsl:template match="/XRayMap">
    <html>
      <head><title>Layer Properties: <xsl:value-of select="@mapname"/></title></head>
      <body>
        <h1>Layer Properties: <xsl:value-of select="@mapname"/></h1>
        <p><xsl:value-of select="concat(@mappath, ', ', $SysDate, ' ', $SysTime)"/></p>
        <xsl:apply-templates select="." mode="properties"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="XRayMap" mode="properties">
    <h2>Layer Properties</h2>
    <xsl:for-each select="Layers/Layer">
      <h3><xsl:value-of select="@layername"/></h3>
      <table border="1">
        <tr><th>Type</th><th>Representation</th><th>Description</th><th>Credits</th></tr>
        <tr>
          <td><xsl:value-of select="@layertype"/></td>
          <td><xsl:value-of select="@representation"/></td>
          <td><xsl:value-of select="@description"/></td>
          <td><xsl:value-of select="@credits"/></td>
        </tr>
      </table>
      <table border="1">
        <tr><th>Field</th><th>Alias</th><th>Type</th><th>Visible</th></tr>
        <xsl:for-each select="Fields/FieldClasses/Field">
          <tr>
            <td><xsl:value-of select="@name"/></td>
            <td><xsl:value-of select="@aliasnname"/></td>
            <td><xsl:value-of select="@type"/></td>
            <td><xsl:value-of select="@visible"/></td>
          </tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
