<?xml version="1.0" encoding="utf-8"?>
<!-- The full report: layer properties, sources and labels on one page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="ArcMapHtmlWriter.xsl"/>
  <xsl:import href="ArcMapSourceListHtmlWriter.xsl"/>
  <xsl:import href="ArcMapLabelsHtmlWriter.xsl"/>
  <xsl:param name="SysDate"/>
  <xsl:param name="SysTime"/>

  <xsl:template match="/XRayMap">
    <html>
      <head><title>X-Ray: <xsl:value-of select="@mapname"/></title></head>
      <body>
        <h1>X-Ray: <xsl:value-of select="@mapname"/></h1>
        <p><xsl:value-of select="concat(@mappath, ', ', $SysDate, ' ', $SysTime)"/></p>
        <xsl:apply-templates select="." mode="properties"/>
        <xsl:apply-templates select="." mode="sources"/>
        <xsl:apply-templates select="." mode="labels"/>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
