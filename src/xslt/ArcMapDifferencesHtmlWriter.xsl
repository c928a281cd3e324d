<?xml version="1.0" encoding="utf-8"?>
<!-- Differences between two maps: the layers only in one of them, and the properties that differ
     between the layers of the same name. The second map is read from $Map2Xml. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="SysDate"/>
  <xsl:param name="SysTime"/>
  <xsl:param name="Map1"/>
  <xsl:param name="Map2"/>
  <xsl:param name="Map2Xml"/>
  <xsl:variable name="map2" select="document($Map2Xml)/XRayMap"/>

  <xsl:template match="/XRayMap">
    <xsl:variable name="map1" select="."/>
    <html>
      <head><title>Differences: <xsl:value-of select="concat($Map1, ' and ', $Map2)"/></title></head>
      <body>
        <h1>Differences: <xsl:value-of select="concat($Map1, ' and ', $Map2)"/></h1>
        <p><xsl:value-of select="concat($SysDate, ' ', $SysTime)"/></p>
        <h2>Layers only in <xsl:value-of select="$Map1"/></h2>
        <xsl:call-template name="layers">
          <xsl:with-param name="layers" select="Layers/Layer[not(@layername = $map2/Layers/Layer/@layername)]"/>
        </xsl:call-template>
        <h2>Layers only in <xsl:value-of select="$Map2"/></h2>
        <xsl:call-template name="layers">
          <xsl:with-param name="layers" select="$map2/Layers/Layer[not(@layername = $map1/Layers/Layer/@layername)]"/>
        </xsl:call-template>
        <h2>Layers whose properties differ</h2>
        <table border="1">
          <tr><th>Layer</th><th>Property</th><th><xsl:value-of select="$Map1"/></th><th><xsl:value-of select="$Map2"/></th></tr>
          <xsl:for-each select="Layers/Layer">
            <xsl:variable name="layer" select="."/>
            <xsl:variable name="other" select="$map2/Layers/Layer[@layername = current()/@layername]"/>
            <xsl:for-each select="@*[$other]">
              <xsl:variable name="value" select="$other/@*[name() = name(current())]"/>
              <xsl:if test="string(.) != string($value)">
                <tr>
                  <td><xsl:value-of select="$layer/@layername"/></td>
                  <td><xsl:value-of select="name()"/></td>
                  <td><xsl:value-of select="."/></td>
                  <td><xsl:value-of select="$value"/></td>
                </tr>
              </xsl:if>
            </xsl:for-each>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>

  <xsl:template name="layers">
    <xsl:param name="layers"/>
    <table border="1">
      <tr><th>Layer</th><th>Type</th><th>Source Name</th><th>Source Path</th></tr>
      <xsl:for-each select="$layers">
        <tr>
          <td><xsl:value-of select="@layername"/></td>
          <td><xsl:value-of select="@layertype"/></td>
          <td><xsl:value-of select="@sourcename"/></td>
          <td><xsl:value-of select="@sourcepath"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
