<?xml version="1.0" encoding="utf-8"?>
<!-- Layer sources: each layer's name, source name and source path. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="SysDate"/>
  <xsl:param name="SysTime"/>

  <xsl:template match="/XRayMap">
    <html>
      <head><title>Layer Sources: <xsl:value-of select="@mapname"/></title></head>
      <body>
        <h1>Layer Sources: <xsl:value-of select="@mapname"/></h1>
        <p><xsl:value-of select="concat(@mappath, ', ', $SysDate, ' ', $SysTime)"/></p>
        <xsl:apply-templates select="." mode="sources"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="XRayMap" mode="sources">
    <h2>Layer Sources</h2>
    <table border="1">
      <tr><th>Layer</th><th>Source Name</th><th>Source Path</th></tr>
      <xsl:for-each select="Layers/Layer">
        <tr>
          <td><xsl:value-of select="@layername"/></td>
          <td><xsl:value-of select="@sourcename"/></td>
          <td><xsl:value-of select="@sourcepath"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
