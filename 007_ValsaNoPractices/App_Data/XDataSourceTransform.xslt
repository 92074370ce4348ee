<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/Records">
    <html>
      <head>
        <title>Records</title>
      </head>
      <body>
        <h1>Records</h1>
        <table border="1">
          <tr>
            <th>Id</th>
            <th>Name</th>
            <th>Department</th>
            <th>City</th>
          </tr>
          <xsl:for-each select="Record">
            <tr>
              <td><xsl:value-of select="Id" /></td>
              <td><xsl:value-of select="Name" /></td>
              <td><xsl:value-of select="Department" /></td>
              <td><xsl:value-of select="City" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
